/*
 * Each property is a read-only static getter that looks up one fixed key in ResourceManager with
 * resourceCulture and returns the string found. Nothing is stored in this class, so every read
 * does a fresh lookup. In every property here, the key literal equals the property name. Renaming
 * a property therefore leaves its lookup unchanged, while changing a key needs the matching
 * resource entry changed too.
 */
namespace Melmeto.Data.Templates.Resources
{
    internal partial class Localize
    {
        /// <summary>
        /// Every getter here passes resourceCulture. When that is null, ResourceManager uses the
        /// thread's current UI culture.
        /// </summary>
        internal static string Tabulator_Category_Dynamic_Content
        {
            get { return ResourceManager.GetString("Tabulator_Category_Dynamic_Content", resourceCulture); }
        }

        /// <summary>
        /// If the culture in use has no entry for this key, ResourceManager falls back through
        /// parent cultures to the neutral resources before returning null.
        /// </summary>
        internal static string Tabulator_ConstantStyle_Category
        {
            get { return ResourceManager.GetString("Tabulator_ConstantStyle_Category", resourceCulture); }
        }

        /// <summary>
        /// Repeated reads go back to ResourceManager, which keeps the resource sets it has loaded,
        /// so later reads do not reload the resources.
        /// </summary>
        internal static string Tabulator_ConstantStyle_Description
        {
            get { return ResourceManager.GetString("Tabulator_ConstantStyle_Description", resourceCulture); }
        }

        /// <summary>
        /// Category, Description and DisplayName keys come in sets that share a middle part, here
        /// ConstantStyle. Each is looked up on its own, so one can be missing while the others
        /// resolve.
        /// </summary>
        internal static string Tabulator_ConstantStyle_DisplayName
        {
            get { return ResourceManager.GetString("Tabulator_ConstantStyle_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// The key is a plain literal. Changing the text this returns means editing the resources,
        /// not this code.
        /// </summary>
        internal static string Tabulator_DefaultDisplayName_Custom_Smart_Table
        {
            get { return ResourceManager.GetString("Tabulator_DefaultDisplayName_Custom_Smart_Table", resourceCulture); }
        }

        /// <summary>
        /// A key built from words is still only a lookup name. The returned text is whatever the
        /// resources hold for it, and editing that text does not require touching the key.
        /// </summary>
        internal static string Tabulator_Description_Design_your_own_Smart_Table_adding_text_and_Active_Directory_fields_across_as_many_columns_and_rows_as_you_require_
        {
            get { return ResourceManager.GetString("Tabulator_Description_Design_your_own_Smart_Table_adding_text_and_Active_Directory_fields_across_as_many_columns_and_rows_as_you_require_", resourceCulture); }
        }

        /// <summary>
        /// The key must match the resource entry exactly, underscores included. ResourceManager
        /// compares names case-sensitively unless its IgnoreCase is set.
        /// </summary>
        internal static string Tabulator_FieldStyle_Category
        {
            get { return ResourceManager.GetString("Tabulator_FieldStyle_Category", resourceCulture); }
        }

        internal static string Tabulator_FieldStyle_Description
        {
            get { return ResourceManager.GetString("Tabulator_FieldStyle_Description", resourceCulture); }
        }

        /// <summary>
        /// The three FieldStyle keys differ only in their last part, so a slip in that suffix looks
        /// up a different entry or none.
        /// </summary>
        internal static string Tabulator_FieldStyle_DisplayName
        {
            get { return ResourceManager.GetString("Tabulator_FieldStyle_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// TabulatorCell_ has keys with the same HtmlTableCellProperties endings. They are separate
        /// entries, so text changed under one prefix stays unchanged under the other.
        /// </summary>
        internal static string Tabulator_HtmlTableCellProperties_Category
        {
            get { return ResourceManager.GetString("Tabulator_HtmlTableCellProperties_Category", resourceCulture); }
        }

        internal static string Tabulator_HtmlTableCellProperties_Description
        {
            get { return ResourceManager.GetString("Tabulator_HtmlTableCellProperties_Description", resourceCulture); }
        }

        /// <summary>
        /// GetString returns null for a key absent from every fallback culture, but throws
        /// MissingManifestResourceException when no usable resources can be found at all.
        /// </summary>
        internal static string Tabulator_HtmlTableCellProperties_DisplayName
        {
            get { return ResourceManager.GetString("Tabulator_HtmlTableCellProperties_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// Both the class and the property are internal, so only this assembly, or one it grants
        /// access to, can read it.
        /// </summary>
        internal static string Tabulator_HtmlTableProperties_Category
        {
            get { return ResourceManager.GetString("Tabulator_HtmlTableProperties_Category", resourceCulture); }
        }

        internal static string Tabulator_HtmlTableProperties_Description
        {
            get { return ResourceManager.GetString("Tabulator_HtmlTableProperties_Description", resourceCulture); }
        }

        /// <summary>
        /// This DisplayName is resolved separately from the Category and Description of the same
        /// set, so each can be translated or left missing on its own.
        /// </summary>
        internal static string Tabulator_HtmlTableProperties_DisplayName
        {
            get { return ResourceManager.GetString("Tabulator_HtmlTableProperties_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// The row set has the same three endings as the cell and table sets. It also has a
        /// TabulatorRow_ counterpart that is a distinct entry.
        /// </summary>
        internal static string Tabulator_HtmlTableRowProperties_Category
        {
            get { return ResourceManager.GetString("Tabulator_HtmlTableRowProperties_Category", resourceCulture); }
        }

        internal static string Tabulator_HtmlTableRowProperties_Description
        {
            get { return ResourceManager.GetString("Tabulator_HtmlTableRowProperties_Description", resourceCulture); }
        }

        internal static string Tabulator_HtmlTableRowProperties_DisplayName
        {
            get { return ResourceManager.GetString("Tabulator_HtmlTableRowProperties_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// The PlainTextColumnWidth text is only a label string. Reading it sets or checks no
        /// width.
        /// </summary>
        internal static string Tabulator_PlainTextColumnWidth_Category
        {
            get { return ResourceManager.GetString("Tabulator_PlainTextColumnWidth_Category", resourceCulture); }
        }

        internal static string Tabulator_PlainTextColumnWidth_Description
        {
            get { return ResourceManager.GetString("Tabulator_PlainTextColumnWidth_Description", resourceCulture); }
        }

        internal static string Tabulator_PlainTextColumnWidth_DisplayName
        {
            get { return ResourceManager.GetString("Tabulator_PlainTextColumnWidth_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// This pair has Description and DisplayName keys but no Category key, unlike the sets
        /// before it.
        /// </summary>
        internal static string Tabulator_Rows_Description
        {
            get { return ResourceManager.GetString("Tabulator_Rows_Description", resourceCulture); }
        }

        internal static string Tabulator_Rows_DisplayName
        {
            get { return ResourceManager.GetString("Tabulator_Rows_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// The RtfTabStops set follows the same three-part pattern. Each getter resolves in the
        /// same culture at the time of the read.
        /// </summary>
        internal static string Tabulator_RtfTabStops_Category
        {
            get { return ResourceManager.GetString("Tabulator_RtfTabStops_Category", resourceCulture); }
        }

        internal static string Tabulator_RtfTabStops_Description
        {
            get { return ResourceManager.GetString("Tabulator_RtfTabStops_Description", resourceCulture); }
        }

        internal static string Tabulator_RtfTabStops_DisplayName
        {
            get { return ResourceManager.GetString("Tabulator_RtfTabStops_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// The text is not passed through string.Format here. A caller that needs a count in it
        /// must format the result itself.
        /// </summary>
        internal static string Tabulator_TableSize__0__columns_will_be_removed_from_the_right_of_the_table
        {
            get { return ResourceManager.GetString("Tabulator_TableSize__0__columns_will_be_removed_from_the_right_of_the_table", resourceCulture); }
        }

        /// <summary>
        /// As with the columns message, any value for this text is filled in by the caller after
        /// the lookup.
        /// </summary>
        internal static string Tabulator_TableSize__0__rows_will_be_removed_from_the_bottom_of_the_table
        {
            get { return ResourceManager.GetString("Tabulator_TableSize__0__rows_will_be_removed_from_the_bottom_of_the_table", resourceCulture); }
        }

        /// <summary>
        /// The number in the key is part of the lookup name only. This getter checks no table size
        /// and returns the same text whatever the table holds.
        /// </summary>
        internal static string Tabulator_TableSize_Cannot_have_a_smart_table_with_more_than_12_columns
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_Cannot_have_a_smart_table_with_more_than_12_columns", resourceCulture); }
        }

        /// <summary>
        /// Likewise, reading this property enforces no row limit. It only returns the message text.
        /// </summary>
        internal static string Tabulator_TableSize_Cannot_have_a_smart_table_with_more_than_25_rows
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_Cannot_have_a_smart_table_with_more_than_25_rows", resourceCulture); }
        }

        /// <summary>
        /// The TableSize pair has no Category key. Its Description and DisplayName resolve
        /// independently.
        /// </summary>
        internal static string Tabulator_TableSize_Description
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_Description", resourceCulture); }
        }

        internal static string Tabulator_TableSize_DisplayName
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// This short key and the long one after it are separate entries, so each needs its own
        /// translation.
        /// </summary>
        internal static string Tabulator_TableSize_Excessive_smart_table
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_Excessive_smart_table", resourceCulture); }
        }

        /// <summary>
        /// This is the longest key here and it ends without a trailing underscore. The literal must
        /// match the resource entry character for character.
        /// </summary>
        internal static string Tabulator_TableSize_More_than_8_columns_or_10_rows_is_an_excessive_smart_table__Are_you_sure_that_you_want_to_make_the_smart_table_this_size
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_More_than_8_columns_or_10_rows_is_an_excessive_smart_table__Are_you_sure_that_you_want_to_make_the_smart_table_this_size", resourceCulture); }
        }

        /// <summary>
        /// The three Remove_table keys share a prefix but are looked up one by one, so a culture
        /// may supply some of them and fall back for the rest.
        /// </summary>
        internal static string Tabulator_TableSize_Remove_table_columns
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_Remove_table_columns", resourceCulture); }
        }

        internal static string Tabulator_TableSize_Remove_table_data
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_Remove_table_data", resourceCulture); }
        }

        internal static string Tabulator_TableSize_Remove_table_rows
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_Remove_table_rows", resourceCulture); }
        }

        /// <summary>
        /// Like every getter here, this returns the stored text unchanged, with no trimming or
        /// formatting.
        /// </summary>
        internal static string Tabulator_TableSize_This_will_remove_all_data_from_your_smart_table
        {
            get { return ResourceManager.GetString("Tabulator_TableSize_This_will_remove_all_data_from_your_smart_table", resourceCulture); }
        }

        /// <summary>
        /// The TabulatorCell_ keys start here. They use the same resourceCulture as every other
        /// getter, so switching it changes the language of all these strings at once.
        /// </summary>
        internal static string TabulatorCell_CharacterStyle_Category
        {
            get { return ResourceManager.GetString("TabulatorCell_CharacterStyle_Category", resourceCulture); }
        }

        internal static string TabulatorCell_CharacterStyle_Description
        {
            get { return ResourceManager.GetString("TabulatorCell_CharacterStyle_Description", resourceCulture); }
        }

        internal static string TabulatorCell_CharacterStyle_DisplayName
        {
            get { return ResourceManager.GetString("TabulatorCell_CharacterStyle_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// The key is used exactly as written, and the matching entry must carry the same name.
        /// </summary>
        internal static string TabulatorCell_ContentContent_Description
        {
            get { return ResourceManager.GetString("TabulatorCell_ContentContent_Description", resourceCulture); }
        }

        internal static string TabulatorCell_ContentContent_DisplayName
        {
            get { return ResourceManager.GetString("TabulatorCell_ContentContent_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// A DisplayName key with its text in the name is still resolved only through the
        /// resources. The part after DisplayName_ is not returned.
        /// </summary>
        internal static string TabulatorCell_DisplayName_Smart_Table_Cell
        {
            get { return ResourceManager.GetString("TabulatorCell_DisplayName_Smart_Table_Cell", resourceCulture); }
        }

        internal static string TabulatorCell_HtmlTableCellProperties_Category
        {
            get { return ResourceManager.GetString("TabulatorCell_HtmlTableCellProperties_Category", resourceCulture); }
        }

        internal static string TabulatorCell_HtmlTableCellProperties_Description
        {
            get { return ResourceManager.GetString("TabulatorCell_HtmlTableCellProperties_Description", resourceCulture); }
        }

        internal static string TabulatorCell_HtmlTableCellProperties_DisplayName
        {
            get { return ResourceManager.GetString("TabulatorCell_HtmlTableCellProperties_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// A missing translation falls back to the neutral text rather than to the words in this
        /// key.
        /// </summary>
        internal static string TabulatorCellCollectionPropertyDescriptor_Description_A_cell_in_the_smart_table
        {
            get { return ResourceManager.GetString("TabulatorCellCollectionPropertyDescriptor_Description_A_cell_in_the_smart_table", resourceCulture); }
        }

        /// <summary>
        /// The text is returned unformatted, and any value it needs is supplied by the caller.
        /// </summary>
        internal static string TabulatorCellCollectionPropertyDescriptor_DisplayName_Column__0_
        {
            get { return ResourceManager.GetString("TabulatorCellCollectionPropertyDescriptor_DisplayName_Column__0_", resourceCulture); }
        }

        /// <summary>
        /// This key, like the others here, is looked up on each read. A change of culture between
        /// reads gives text in the new culture.
        /// </summary>
        internal static string TabulatorCellCollectionTypeConverter_ConvertTo_Expand_for_cells
        {
            get { return ResourceManager.GetString("TabulatorCellCollectionTypeConverter_ConvertTo_Expand_for_cells", resourceCulture); }
        }

        /// <summary>
        /// The TabulatorContactBlock_ keys start here. They resolve independently of the Tabulator_
        /// keys despite the shared start.
        /// </summary>
        internal static string TabulatorContactBlock_Category_General
        {
            get { return ResourceManager.GetString("TabulatorContactBlock_Category_General", resourceCulture); }
        }

        internal static string TabulatorContactBlock_DefaultDisplayName_Contact_Block
        {
            get { return ResourceManager.GetString("TabulatorContactBlock_DefaultDisplayName_Contact_Block", resourceCulture); }
        }

        internal static string TabulatorContactBlock_Description_Smart_Table_containing_contact_numbers_and_email_address_with_labels_and_several_layout_options_
        {
            get { return ResourceManager.GetString("TabulatorContactBlock_Description_Smart_Table_containing_contact_numbers_and_email_address_with_labels_and_several_layout_options_", resourceCulture); }
        }

        /// <summary>
        /// Layout has Category and Description keys but no DisplayName key in this set.
        /// </summary>
        internal static string TabulatorContactBlock_Layout_Category
        {
            get { return ResourceManager.GetString("TabulatorContactBlock_Layout_Category", resourceCulture); }
        }

        internal static string TabulatorContactBlock_Layout_Description
        {
            get { return ResourceManager.GetString("TabulatorContactBlock_Layout_Description", resourceCulture); }
        }

        /// <summary>
        /// Keys ending in a double underscore, such as the four LayoutMulti ones, keep that ending
        /// in the literal. Dropping it would look up a different name.
        /// </summary>
        internal static string TabulatorContactBlock_LayoutMulti_Email__
        {
            get { return ResourceManager.GetString("TabulatorContactBlock_LayoutMulti_Email__", resourceCulture); }
        }

        internal static string TabulatorContactBlock_LayoutMulti_Fax__
        {
            get { return ResourceManager.GetString("TabulatorContactBlock_LayoutMulti_Fax__", resourceCulture); }
        }

        internal static string TabulatorContactBlock_LayoutMulti_Mobile__
        {
            get { return ResourceManager.GetString("TabulatorContactBlock_LayoutMulti_Mobile__", resourceCulture); }
        }

        internal static string TabulatorContactBlock_LayoutMulti_Tel__
        {
            get { return ResourceManager.GetString("TabulatorContactBlock_LayoutMulti_Tel__", resourceCulture); }
        }

        /// <summary>
        /// These three keys begin with a lowercase letter. With the default case-sensitive lookup,
        /// the resource entries must use the same casing.
        /// </summary>
        internal static string tabulatorContactBlockLayout_MultiLine_Description
        {
            get { return ResourceManager.GetString("tabulatorContactBlockLayout_MultiLine_Description", resourceCulture); }
        }

        internal static string tabulatorContactBlockLayout_SingleLine_Description
        {
            get { return ResourceManager.GetString("tabulatorContactBlockLayout_SingleLine_Description", resourceCulture); }
        }

        internal static string tabulatorContactBlockLayout_TwoLine_Description
        {
            get { return ResourceManager.GetString("tabulatorContactBlockLayout_TwoLine_Description", resourceCulture); }
        }

        /// <summary>
        /// The TabulatorRow_ keys start here. Cells has only a DisplayName key.
        /// </summary>
        internal static string TabulatorRow_Cells_DisplayName
        {
            get { return ResourceManager.GetString("TabulatorRow_Cells_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// Condition has a Description and a DisplayName, looked up as two separate entries.
        /// </summary>
        internal static string TabulatorRow_Condition_Description
        {
            get { return ResourceManager.GetString("TabulatorRow_Condition_Description", resourceCulture); }
        }

        internal static string TabulatorRow_Condition_DisplayName
        {
            get { return ResourceManager.GetString("TabulatorRow_Condition_DisplayName", resourceCulture); }
        }

        internal static string TabulatorRow_DisplayName_Smart_Table_Row
        {
            get { return ResourceManager.GetString("TabulatorRow_DisplayName_Smart_Table_Row", resourceCulture); }
        }

        internal static string TabulatorRow_HtmlTableRowProperties_Category
        {
            get { return ResourceManager.GetString("TabulatorRow_HtmlTableRowProperties_Category", resourceCulture); }
        }

        internal static string TabulatorRow_HtmlTableRowProperties_Description
        {
            get { return ResourceManager.GetString("TabulatorRow_HtmlTableRowProperties_Description", resourceCulture); }
        }

        internal static string TabulatorRow_HtmlTableRowProperties_DisplayName
        {
            get { return ResourceManager.GetString("TabulatorRow_HtmlTableRowProperties_DisplayName", resourceCulture); }
        }

        /// <summary>
        /// The text comes back unformatted, so any value is inserted by the caller after the
        /// lookup.
        /// </summary>
        internal static string TabulatorRow_ToString__if__0__is_not_blank
        {
            get { return ResourceManager.GetString("TabulatorRow_ToString__if__0__is_not_blank", resourceCulture); }
        }

        internal static string TabulatorRowCollectionPropertyDescriptor_Description_A_row_in_the_auto_table
        {
            get { return ResourceManager.GetString("TabulatorRowCollectionPropertyDescriptor_Description_A_row_in_the_auto_table", resourceCulture); }
        }

        /// <summary>
        /// The text is returned as stored. The caller fills in any row value.
        /// </summary>
        internal static string TabulatorRowCollectionPropertyDescriptor_DisplayName_Row__0_
        {
            get { return ResourceManager.GetString("TabulatorRowCollectionPropertyDescriptor_DisplayName_Row__0_", resourceCulture); }
        }

        internal static string TabulatorRowCollectionTypeConverter_ConvertTo_Expand_for_rows__or_click_____for_properties
        {
            get { return ResourceManager.GetString("TabulatorRowCollectionTypeConverter_ConvertTo_Expand_for_rows__or_click_____for_properties", resourceCulture); }
        }

        /// <summary>
        /// This key and the next share their first part but are separate entries. Neither getter
        /// formats the text, so the caller inserts any values.
        /// </summary>
        internal static string Template_HtmlPart_Unable_to_load_template___0_
        {
            get { return ResourceManager.GetString("Template_HtmlPart_Unable_to_load_template___0_", resourceCulture); }
        }

        /// <summary>
        /// The underscores in this key are part of the name and must match the resource entry
        /// exactly.
        /// </summary>
        internal static string Template_HtmlPart_Unable_to_load_template__0__from__1_
        {
            get { return ResourceManager.GetString("Template_HtmlPart_Unable_to_load_template__0__from__1_", resourceCulture); }
        }

        /// <summary>
        /// The Template_ Icon and Image keys come as Category and Description pairs without
        /// DisplayName keys.
        /// </summary>
        internal static string Template_Icon_Category
        {
            get { return ResourceManager.GetString("Template_Icon_Category", resourceCulture); }
        }

        internal static string Template_Icon_Description
        {
            get { return ResourceManager.GetString("Template_Icon_Description", resourceCulture); }
        }

        internal static string Template_Image_Category
        {
            get { return ResourceManager.GetString("Template_Image_Category", resourceCulture); }
        }

        internal static string Template_Image_Description
        {
            get { return ResourceManager.GetString("Template_Image_Description", resourceCulture); }
        }

        /// <summary>
        /// The returned text is not combined with any other value here. Whatever follows it is
        /// added by the caller.
        /// </summary>
        internal static string TemplateDesigner_CreateHtmlPart_Template_generated_by__0__on
        {
            get { return ResourceManager.GetString("TemplateDesigner_CreateHtmlPart_Template_generated_by__0__on", resourceCulture); }
        }

        /// <summary>
        /// The Category_Misc key sits under TemplateField_ and is a separate entry from the other
        /// Category keys.
        /// </summary>
        internal static string TemplateField_Category_Misc
        {
            get { return ResourceManager.GetString("TemplateField_Category_Misc", resourceCulture); }
        }

        internal static string TemplateManifest_Category_Category
        {
            get { return ResourceManager.GetString("TemplateManifest_Category_Category", resourceCulture); }
        }

        internal static string TemplateManifest_Category_Description
        {
            get { return ResourceManager.GetString("TemplateManifest_Category_Description", resourceCulture); }
        }

        internal static string TemplateManifest_CompiledTypeName_Category
        {
            get { return ResourceManager.GetString("TemplateManifest_CompiledTypeName_Category", resourceCulture); }
        }

        internal static string TemplateManifest_CompiledTypeName_Description
        {
            get { return ResourceManager.GetString("TemplateManifest_CompiledTypeName_Description", resourceCulture); }
        }

        internal static string TemplateManifest_Copyright_Description
        {
            get { return ResourceManager.GetString("TemplateManifest_Copyright_Description", resourceCulture); }
        }

        internal static string TemplateManifest_DateModified_Category
        {
            get { return ResourceManager.GetString("TemplateManifest_DateModified_Category", resourceCulture); }
        }

        internal static string TemplateManifest_DateModified_Description
        {
            get { return ResourceManager.GetString("TemplateManifest_DateModified_Description", resourceCulture); }
        }

        /// <summary>
        /// Here Description is both the part being described and the kind of text. The key carries
        /// the word twice as written.
        /// </summary>
        internal static string TemplateManifest_Description_Category
        {
            get { return ResourceManager.GetString("TemplateManifest_Description_Category", resourceCulture); }
        }

        internal static string TemplateManifest_Description_Description
        {
            get { return ResourceManager.GetString("TemplateManifest_Description_Description", resourceCulture); }
        }

        internal static string TemplateManifest_DisplayName_Category
        {
            get { return ResourceManager.GetString("TemplateManifest_DisplayName_Category", resourceCulture); }
        }

        internal static string TemplateManifest_DisplayName_Description
        {
            get { return ResourceManager.GetString("TemplateManifest_DisplayName_Description", resourceCulture); }
        }

        /// <summary>
        /// Like every getter here, a key missing from all cultures makes this return null.
        /// </summary>
        internal static string TemplateManifest_Draft_Category
        {
            get { return ResourceManager.GetString("TemplateManifest_Draft_Category", resourceCulture); }
        }

        internal static string TemplateManifest_Draft_Description
        {
            get { return ResourceManager.GetString("TemplateManifest_Draft_Description", resourceCulture); }
        }

        internal static string TemplateManifest_ReadOnly_Category
        {
            get { return ResourceManager.GetString("TemplateManifest_ReadOnly_Category", resourceCulture); }
        }

        internal static string TemplateManifest_ReadOnly_Description
        {
            get { return ResourceManager.GetString("TemplateManifest_ReadOnly_Description", resourceCulture); }
        }

        /// <summary>
        /// The TextBlock_ keys start here. Category_Advanced is a separate entry from the Category
        /// keys under other prefixes.
        /// </summary>
        internal static string TextBlock_Category_Advanced
        {
            get { return ResourceManager.GetString("TextBlock_Category_Advanced", resourceCulture); }
        }

        /// <summary>
        /// The Content set has all three endings: Category, Description and DisplayName.
        /// </summary>
        internal static string TextBlock_Content_Category
        {
            get { return ResourceManager.GetString("TextBlock_Content_Category", resourceCulture); }
        }

        internal static string TextBlock_Content_Description
        {
            get { return ResourceManager.GetString("TextBlock_Content_Description", resourceCulture); }
        }

        internal static string TextBlock_Content_DisplayName
        {
            get { return ResourceManager.GetString("TextBlock_Content_DisplayName", resourceCulture); }
        }

        internal static string TextBlock_DefaultDisplayName_Text_Block
        {
            get { return ResourceManager.GetString("TextBlock_DefaultDisplayName_Text_Block", resourceCulture); }
        }

        /// <summary>
        /// This last key ends in an underscore, which is part of the name being looked up.
        /// </summary>
        internal static string TextBlock_Description_A_block_of_text__with_specified_font__colour_and_formatting_
        {
            get { return ResourceManager.GetString("TextBlock_Description_A_block_of_text__with_specified_font__colour_and_formatting_", resourceCulture); }
        }
    }
}
