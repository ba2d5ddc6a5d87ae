/*
 * Edits a list of article numbers as lines in a multi-line box, under a label naming the main
 * article. Reading ConnectedArticles splits the text into a list, and setting it joins a list into
 * lines.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Edits the article numbers connected to an article (added with it), one per line.
    /// </summary>
    public class EditConnectedArticlesDialog : DialogForm
    {
        private readonly Label mainArticle;
        private readonly TextBox articles;

        public EditConnectedArticlesDialog() : base(Translation.Manager.Tr("Kopplade artiklar"), 400)
        {
            mainArticle = AddLabel("");
            mainArticle.Name = "MainArticle";
            AddLabel(Translation.Manager.Tr("Artikelnummer, ett per rad"));
            articles = Add(new TextBox() { Name = "Articles", Multiline = true, AcceptsReturn = true, Height = 150, ScrollBars = ScrollBars.Vertical });
            // Without an accept button, Enter starts a new line instead of pressing OK.
            AcceptButton = null;
        }

        public string MainArticleName
        {
            get { return mainArticle.Text; }
            set { mainArticle.Text = value; }
        }

        public List<string> ConnectedArticles
        {
            get
            {
                // Both Windows and bare line-feed breaks split the text, each line is trimmed and
                // empty lines are dropped: " A1 \r\n\r\nB2" gives A1 and B2.
                return articles.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                    .Select(a => a.Trim()).Where(a => a != "").ToList();
            }
            // A null list clears the box.
            set { articles.Text = string.Join(Environment.NewLine, value ?? new List<string>()); }
        }
    }
}
