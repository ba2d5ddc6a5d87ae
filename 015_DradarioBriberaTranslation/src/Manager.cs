/*
 * Loads a table of keys and texts from an XML file in the working directory and looks texts up by
 * key, falling back to the key itself when no text is found. It also rewrites the Text of every
 * control in a WinForms tree, and the header of every grid column, through those lookups. Tr calls
 * Load on first use, guided by a shared static flag. Load replaces the static dictionary and keeps
 * one entry per key. Save writes the dictionary back in the same XML shape. Initialize walks the
 * control tree with Util and skips text boxes and a few labels picked out by their dotted
 * parent-chain names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using log4net;

namespace Dradario.Bribera.Translation
{
	public class Manager
	{
		private const string LANGUAGE_FILE = "translation.lang";
		
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Set by Load once the file was read or an exception occurred. While it is false, each Tr
		/// call runs Load first, so a missing file is looked for again on every lookup.
		/// </summary>
		protected static Boolean languageLoaded = false;

		public static Dictionary<string, string> translationDict;
		
		public static string LanguageName { get; set; }
		
		public static string LanguageFile => LANGUAGE_FILE;

		/// <summary>
		/// Returns the stored text, or the key when there is no entry or the entry is null or
		/// empty; for example, "Cancel" with no entry returns "Cancel".
		/// </summary>
		public static string Tr (string key)
		{
			if (key == null)
            {
                return null;
            }
			if (!languageLoaded) {
				Manager.Load();
			}
            
			if (translationDict.ContainsKey(key) && !string.IsNullOrEmpty(translationDict[key]))
            {
                return translationDict[key];
            }
            return key;
		}

		/// <summary>
		/// Translates the key first and then fills the {0}, {1} placeholders from values; a
		/// translation without placeholders ignores the values.
		/// </summary>
		public static string Tr (string key, params string[] values)
		{
			return string.Format(Tr(key), values);
		}

		#region Language file handling
		
		/// <summary>
		/// Overwrites the file with the current LanguageName and dictionary; write errors are only
		/// logged.
		/// </summary>
		public static void Save ()
		{	
			var translationData = new TranslationData
			{
				DisplayLanguage = LanguageName,
				Items = translationDict.Select(p => new TranslationEntry {Key = p.Key, Value = p.Value}).ToList()
			};

			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(TranslationData));
				using (TextWriter writer = new StreamWriter(LanguageFile))
				{
					serializer.Serialize(writer, translationData);
				}
			}
			catch
			{
				log.Error("Error occured when storing " + LanguageFile + "!");
			}
		}

		public static void Load()
		{
			// Starts from an empty dictionary, so a missing or unreadable file still leaves
			// lookups falling back to their keys.
			translationDict = new Dictionary<string, string>();
			try
			{
				if (File.Exists(LanguageFile))
				{	
					XmlSerializer serializer = new XmlSerializer(typeof(TranslationData));
					try
					{
						using (TextReader reader = new StreamReader(LanguageFile))
						{
							var translationData = new TranslationData();
							translationData = (TranslationData)serializer.Deserialize(reader);
		
							LanguageName = translationData.DisplayLanguage;
							// Enumerable.Distinct keeps the first entry for each key, which stops
							// ToDictionary from throwing on repeated keys.
							var keys = translationData.Items.Distinct(LanguageFileKeyEqualityComparer.Instance);
							translationDict = keys.ToDictionary(p => p.Key, p => p.Value);
						}
					}
					catch (Exception ex)
					{
						log.Error("Globalization error: Invalid data in " + LanguageFile, ex);
					}
					// Set even after a parse error, so bad data is logged once rather than on
					// every lookup.
					languageLoaded = true;
				}
			}
			catch
			{
				languageLoaded = true;
			}
		}
		#endregion
		
		/// <summary>
		/// Exceptions from setting a text are swallowed, so one control cannot stop the rest. Grid
		/// headers are translated whatever IsTranslationAllowed returns.
		/// </summary>
		public static void Initialize (Control f)
		{
			// this should contain functioncall for Tr(...) on all/most windows forms controls
			foreach (Control c in Util.GetAllChildren(f))
			{
				if (IsTranslationAllowed(c))
				{
					try
					{
						c.Text = Tr(c.Text);
					}
					catch { }
				}
				if (c is DataGridView)
				{
					foreach (DataGridViewColumn dgvc in (c as DataGridView).Columns)
					{
						try
						{
							dgvc.HeaderText = Tr(dgvc.HeaderText);
						}
						catch { }
					}
				}	
			}
		}

		private static bool IsTranslationAllowed (Control c)
		{
			var allowed = true;

			if (c.GetType().IsSubclassOf(typeof(System.Windows.Forms.TextBox)) || c is System.Windows.Forms.TextBox)
				allowed = false;

			else if (c is Label)
			{
				// The name is the dotted chain from the topmost parent down to the label; labels
				// matching these names keep their text.
				var fullName = Util.FullName(c);
				if (fullName == "CashUI.mainPanel.ISUSettingsViewControl.tabPane.tabAbout.isuAbout1.panel2.label27"
					|| fullName == "CashUI.mainPanel.ISUSettingsViewControl.tabPane.tabAbout.isuAbout1.panel2.PosSerialNumberLabel"
					|| fullName == "CashUI.mainPanel.ISUSettingsViewControl.tabPane.tabAbout.isuAbout1.panel2.labelControlBoxId"
					|| fullName == "CashUI.mainPanel.ISUSettingsViewControl.tabPane.tabAbout.isuAbout1.panel2.LicenseNumLabel"
					|| fullName == "CashUI.mainPanel.ISUSettingsViewControl.tabPane.tabAbout.isuAbout1.panel2.LicenseValidToLabel"
					|| fullName == "CashUI.mainPanel.ISUSettingsViewControl.tabPane.tabAbout.isuAbout1.panel2.versionNumber"
				)
					allowed = false;
			}
			return allowed;
		}
	}

	/// <summary>
	/// Entries count as equal when their keys match. Two nulls count as equal, and one null against
	/// an entry does not.
	/// </summary>
	public class LanguageFileKeyEqualityComparer : IEqualityComparer<TranslationEntry>
	{
		private LanguageFileKeyEqualityComparer () { }

		public static LanguageFileKeyEqualityComparer Instance => new LanguageFileKeyEqualityComparer();

		public bool Equals (TranslationEntry x, TranslationEntry y)
		{
			if (x != null && y != null)
			{
				return x.Key == y.Key;
			}

			return x == null ? y == null : false;
		}

		public int GetHashCode (TranslationEntry obj)
		{
			return obj.Key.GetHashCode();
		}
	}
	
	[XmlRoot("translation", Namespace = "http://www.bribera.se/cashier/translation/1.2")]
	public class TranslationData
	{
		public string DisplayLanguage { get; set; }

		[XmlArray("items")]
		public List<TranslationEntry> Items { get; set; }
	}

	public class TranslationEntry
	{
		[XmlAttribute("key")]
		public string Key { get; set; }

		[XmlAttribute("value")]
		public string Value { get; set; }
	}
	
	public class Util
	{
		/// <summary>
		/// Works depth-first with an explicit stack and yields the root first. Children come out in
		/// reverse Controls order, because the last one pushed is popped first.
		/// </summary>
		public static IEnumerable<Control> GetAllChildren(Control root)
		{
			System.Collections.Generic.Stack<Control> stack = new System.Collections.Generic.Stack<Control>();
			stack.Push(root);
			while (stack.Any())
			{
				Control next = stack.Pop();
				foreach (Control child in next.Controls)
					stack.Push(child);

				yield return next;	
			}
		}
		
		public static string FullName(Control c)
		{
			// Unnamed controls appear as "[empty]". For example, a label1 inside panel2 inside
			// Form1 gives "Form1.panel2.label1".
			var fullName = string.IsNullOrWhiteSpace(c.Name) ? "[empty]" : c.Name;
			if (c.Parent != null)
				fullName = FullName(c.Parent) + '.' + fullName;
			return fullName;
		}
	}
}
