/*
 * Settings record for one button in a button matrix: name, details, color, image, function, parent
 * group, size, fonts, barcode and display flags. The color is held as three short components, and
 * the ButtonColor property converts to and from System.Drawing.Color, so only the components are
 * serialized. Serialization goes through ISerializable under underscore-prefixed names. The
 * reading constructor walks the stored names, so absent ones fall back to preset defaults.
 * SetParent builds a copy placed in another group, and FunctionName gives a translated label for
 * the function.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Dradario.Isupos.Client.Base.Data.Common;

namespace Dradario.Isupos.Client.Base.Data.Settings
{
    [Serializable]
    public class MatrixButtonEntry : DataEntry, ISerializable
    {
        public string Name { get; set; }

        public string Details { get; set; }

        /// <summary>
        ///   The button color's red value.
        /// </summary>
        public short ButtonColor_R { get; set; }

        /// <summary>
        ///   The button color's green value.
        /// </summary>
        public short ButtonColor_G { get; set; }

        /// <summary>
        ///   The button color's blue value.
        /// </summary>
        public short ButtonColor_B { get; set; }

        /// <summary>
        ///   Color for the button. When written to the data file, the individual
        ///   red, green and blue values will be used instead.
        /// </summary>
        public Color ButtonColor
        {
            // Color.FromArgb with three arguments sets alpha to 255 and throws ArgumentException
            // if a component lies outside 0 to 255. Values set through the setter below always
            // fit; Color.White, for example, gives 255, 255, 255.
            get { return Color.FromArgb(ButtonColor_R, ButtonColor_G, ButtonColor_B); }
            set
            {
                // Alpha is dropped, so a semi-transparent color reads back fully opaque.
                ButtonColor_R = value.R;
                ButtonColor_G = value.G;
                ButtonColor_B = value.B;
            }
        }

        /// <summary>
        ///   Image or icon to use for the button.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        ///   The function of the button.
        /// </summary>
        public MatrixButtonFunctionEnum Function { get; set; }

        /// <summary>
        ///   The display name of the current (enum) button function.
        /// </summary>
        public string FunctionName
        {
            get
            {
                // Article and Spacer have their own keys; every other MatrixButtonFunctionEnum
                // value gets the third key.
                if (Function == MatrixButtonFunctionEnum.Article)
                {
                    return Translation.Manager.Tr("Artikel");
                }
                if (Function == MatrixButtonFunctionEnum.Spacer)
                {
                    return Translation.Manager.Tr("Mellanrum");
                }

                return Translation.Manager.Tr("Knappgrupp");
            }
        }

        /// <summary>
        ///   Parent group of the button.
        /// </summary>
        public string Group { get; set; }

        public bool Active { get; set; }

        public string ButtonData { get; set; }

        public int SortOrder { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int FontSize { get; set; }

        public string Barcode { get; set; }

        /// <summary>
        /// The new modifier hides any inherited member with this name, so access through a
        /// DataEntry reference does not reach this property.
        /// </summary>
        public new int MigrationDatastoreId { get; set; }

        /// <summary>
        /// Returns a new entry and leaves e unchanged. The object initializer runs after the
        /// parameterless constructor, so members not listed, such as MigrationDatastoreId, keep the
        /// constructor's values rather than e's.
        /// </summary>
        public static MatrixButtonEntry SetParent(MatrixButtonEntry e, string parent)
        {
            return new MatrixButtonEntry
            {
                Active = e.Active,
                Barcode = e.Barcode,
                ButtonColor = e.ButtonColor,
                ButtonData = e.ButtonData,
                DatastoreId = e.DatastoreId,
                Details = e.Details,
                FontSize = e.FontSize,
                FontSizeDetails = e.FontSizeDetails,
                Function = e.Function,
                Group = parent,
                Height = e.Height,
                Image = e.Image,
                Name = e.Name,
                SortOrder = e.SortOrder,
                Width = e.Width,
                IsAutoGen = e.IsAutoGen,
                HideRow1 = e.HideRow1,
                HideRow2 = e.HideRow2,
                TicketEventType = e.TicketEventType
            };
        }

        /// <summary>
        /// FontSizeDetails is used to set the font size for the description,
        /// and defaults to 10.
        /// </summary>
        public int FontSizeDetails { get; set; }

        public bool IsAutoGen { get; set; }

        public bool HideRow1 { get; set; }

        public bool HideRow2 { get; set; }

        public TicketEventType TicketEventType { get; set; }

        /// <summary>
        /// Gives a fresh button its defaults: white, 120 by 120, font size 12 with details at 10,
        /// active, and an article function. TicketEventType is not set here and keeps its type
        /// default.
        /// </summary>
        public MatrixButtonEntry()
        {
            Active = true;
            Barcode = "";
            ButtonColor = Color.White;
            ButtonData = "";
            DatastoreId = 0;
            Details = "";
            FontSize = 12;
            FontSizeDetails = 10;
            Function = MatrixButtonFunctionEnum.Article;
            Group = "";
            Height = 120;
            Image = "";
            Name = "";
            SortOrder = 0;
            Width = 120;
            IsAutoGen = false;
            HideRow1 = false;
            HideRow2 = false;
        }

        /// <summary>
        /// The presets cover names that older data may lack. Members with no preset, such as Name,
        /// Active and the color components, keep type defaults (null, false, 0) when their name is
        /// absent.
        /// </summary>
        public MatrixButtonEntry(SerializationInfo info, StreamingContext ctxt)
        {
            Barcode = "";
            Details = "";
            FontSize = 12;
            FontSizeDetails = 10;
            Height = 120;
            // This runs before the loop, so a stored "_migDatastoreId" overwrites it; otherwise
            // the property keeps whatever DatastoreId holds at this point.
            MigrationDatastoreId = DatastoreId;
            Width = 120;

            IsAutoGen = false;
            HideRow1 = false;
            HideRow2 = false;

            // Walking the stored names means absent ones keep their presets and unknown ones are
            // skipped without throwing.
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                switch (enumerator.Name)
                {
                    case "_name":
                        Name = (string)info.GetValue("_name", typeof(string));
                        break;
                    case "_details":
                        Details = (string)info.GetValue("_details", typeof(string));
                        break;
                    case "_buttonColor_r":
                        ButtonColor_R = (short)info.GetValue("_buttonColor_r", typeof(short));
                        break;
                    case "_buttonColor_g":
                        ButtonColor_G = (short)info.GetValue("_buttonColor_g", typeof(short));
                        break;
                    case "_buttonColor_b":
                        ButtonColor_B = (short)info.GetValue("_buttonColor_b", typeof(short));
                        break;
                    case "_image":
                        Image = (string)info.GetValue("_image", typeof(string));
                        break;
                    case "_function":
                        Function = (MatrixButtonFunctionEnum)info.GetValue("_function", typeof(MatrixButtonFunctionEnum));
                        break;
                    case "_group":
                        Group = (string)info.GetValue("_group", typeof(string));
                        break;
                    case "_active":
                        Active = (bool)info.GetValue("_active", typeof(bool));
                        break;
                    case "_buttonData":
                        ButtonData = (string)info.GetValue("_buttonData", typeof(string));
                        break;
                    case "_sortOrder":
                        SortOrder = (int)info.GetValue("_sortOrder", typeof(int));
                        break;
                    case "_width":
                        Width = (int)info.GetValue("_width", typeof(int));
                        break;
                    case "_height":
                        Height = (int)info.GetValue("_height", typeof(int));
                        break;
                    case "_fontSize":
                        FontSize = (int)info.GetValue("_fontSize", typeof(int));
                        break;
                    case "_fontSizeDetails":
                        FontSizeDetails = (int)info.GetValue("_fontSizeDetails", typeof(int));
                        break;
                    case "_migDatastoreId":
                        MigrationDatastoreId = (int)info.GetValue("_migDatastoreId", typeof(int));
                        break;
                    case "_barcode":
                        Barcode = (string)info.GetValue("_barcode", typeof(string));
                        break;
                    case "_hideRow1":
                        HideRow1 = (bool)info.GetValue("_hideRow1", typeof(bool));
                        break;
                    case "_hideRow2":
                        HideRow2 = (bool)info.GetValue("_hideRow2", typeof(bool));
                        break;
                    case "TicketEventType":
                        TicketEventType = (TicketEventType)info.GetValue("TicketEventType",typeof(TicketEventType));
                        break;
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_name", Name);
            info.AddValue("_details", Details);
            info.AddValue("_buttonColor_r", ButtonColor_R);
            info.AddValue("_buttonColor_g", ButtonColor_G);
            info.AddValue("_buttonColor_b", ButtonColor_B);
            info.AddValue("_image", Image);
            info.AddValue("_function", Function);
            info.AddValue("_group", Group);
            info.AddValue("_active", Active);
            info.AddValue("_buttonData", ButtonData);
            info.AddValue("_sortOrder", SortOrder);
            info.AddValue("_width", Width);
            info.AddValue("_height", Height);
            info.AddValue("_fontSize", FontSize);
            info.AddValue("_fontSizeDetails", FontSizeDetails);
            // DatastoreId, not MigrationDatastoreId, is written under this name, and on reading it
            // lands in MigrationDatastoreId. An entry saved with DatastoreId 7 therefore reads
            // back with MigrationDatastoreId 7.
            info.AddValue("_migDatastoreId", DatastoreId);
            info.AddValue("_barcode", Barcode);
            info.AddValue("_hideRow1", HideRow1);
            info.AddValue("_hideRow2", HideRow2);
            // Written without the underscore prefix the other names use; the reading constructor
            // matches this exact name.
            info.AddValue("TicketEventType", TicketEventType);
        }
    }
}
