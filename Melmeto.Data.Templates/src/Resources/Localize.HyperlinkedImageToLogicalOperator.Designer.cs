namespace Melmeto.Data.Templates.Resources {
    internal partial class Localize {
        
        internal static string HyperlinkedImage_DoNotModifyImage_Description {
            get {
                return ResourceManager.GetString("HyperlinkedImage_DoNotModifyImage_Description", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_DoNotModifyImage_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_DoNotModifyImage_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_ExportPayload_Cannot_export_the_image_URL_from__0__as_this_specifies_a_non_constant_value__Continue_ {
            get {
                return ResourceManager.GetString("HyperlinkedImage_ExportPayload_Cannot_export_the_image_URL_from__0__as_this_specifies_a_non_const" +
                        "ant_value__Continue_", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_ImageFormatter_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_ImageFormatter_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_ImageUrlContent_Category {
            get {
                return ResourceManager.GetString("HyperlinkedImage_ImageUrlContent_Category", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_ImageUrlContent_Description {
            get {
                return ResourceManager.GetString("HyperlinkedImage_ImageUrlContent_Description", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_ImageUrlContent_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_ImageUrlContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_LinkContent_Category {
            get {
                return ResourceManager.GetString("HyperlinkedImage_LinkContent_Category", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_LinkContent_Description {
            get {
                return ResourceManager.GetString("HyperlinkedImage_LinkContent_Description", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_LinkContent_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_LinkContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Padding_Category {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Padding_Category", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Padding_Description {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Padding_Description", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Padding_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Padding_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Static_Category {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Static_Category", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Static_Description {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Static_Description", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Static_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Static_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_TitleContent_Category {
            get {
                return ResourceManager.GetString("HyperlinkedImage_TitleContent_Category", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_TitleContent_Description {
            get {
                return ResourceManager.GetString("HyperlinkedImage_TitleContent_Description", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_TitleContent_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_TitleContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_AdvancedCondition_Category {
            get {
                return ResourceManager.GetString("If_Else_Endif_AdvancedCondition_Category", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_AdvancedCondition_Description {
            get {
                return ResourceManager.GetString("If_Else_Endif_AdvancedCondition_Description", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_AdvancedCondition_DisplayName {
            get {
                return ResourceManager.GetString("If_Else_Endif_AdvancedCondition_DisplayName", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_Category_Advanced {
            get {
                return ResourceManager.GetString("If_Else_Endif_Category_Advanced", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_Condition_Category {
            get {
                return ResourceManager.GetString("If_Else_Endif_Condition_Category", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_Condition_Description {
            get {
                return ResourceManager.GetString("If_Else_Endif_Condition_Description", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_Condition_DisplayName {
            get {
                return ResourceManager.GetString("If_Else_Endif_Condition_DisplayName", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_DefaultDisplayName_Conditional_Field {
            get {
                return ResourceManager.GetString("If_Else_Endif_DefaultDisplayName_Conditional_Field", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_Description_A_conditional_block_of_content__split_into_two_expandable_field_parts_ {
            get {
                return ResourceManager.GetString("If_Else_Endif_Description_A_conditional_block_of_content__split_into_two_expandable_field_pa" +
                        "rts_", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_FalseContentContent_Category {
            get {
                return ResourceManager.GetString("If_Else_Endif_FalseContentContent_Category", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_FalseContentContent_Description {
            get {
                return ResourceManager.GetString("If_Else_Endif_FalseContentContent_Description", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_FalseContentContent_DisplayName {
            get {
                return ResourceManager.GetString("If_Else_Endif_FalseContentContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_TreatContentAsMarkup_Category {
            get {
                return ResourceManager.GetString("If_Else_Endif_TreatContentAsMarkup_Category", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_TreatContentAsMarkup_Description {
            get {
                return ResourceManager.GetString("If_Else_Endif_TreatContentAsMarkup_Description", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_TreatContentAsMarkup_DisplayName {
            get {
                return ResourceManager.GetString("If_Else_Endif_TreatContentAsMarkup_DisplayName", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_TrueContentContent_Category {
            get {
                return ResourceManager.GetString("If_Else_Endif_TrueContentContent_Category", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_TrueContentContent_Description {
            get {
                return ResourceManager.GetString("If_Else_Endif_TrueContentContent_Description", resourceCulture);
            }
        }
        
        internal static string If_Else_Endif_TrueContentContent_DisplayName {
            get {
                return ResourceManager.GetString("If_Else_Endif_TrueContentContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ColorMatrix_Category {
            get {
                return ResourceManager.GetString("ImageManipulator_ColorMatrix_Category", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ColorMatrix_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_ColorMatrix_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ColorMatrix_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_ColorMatrix_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ConvertToGrayscale_Category {
            get {
                return ResourceManager.GetString("ImageManipulator_ConvertToGrayscale_Category", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ConvertToGrayscale_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_ConvertToGrayscale_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ConvertToGrayscale_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_ConvertToGrayscale_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_FlipHorizontal_Category {
            get {
                return ResourceManager.GetString("ImageManipulator_FlipHorizontal_Category", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_FlipHorizontal_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_FlipHorizontal_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_FlipHorizontal_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_FlipHorizontal_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_FlipVertical_Category {
            get {
                return ResourceManager.GetString("ImageManipulator_FlipVertical_Category", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_FlipVertical_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_FlipVertical_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_FlipVertical_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_FlipVertical_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_HueColor_Category {
            get {
                return ResourceManager.GetString("ImageManipulator_HueColor_Category", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_HueColor_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_HueColor_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_HueColor_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_HueColor_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ImageHeight_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_ImageHeight_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ImageHeightWidth_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_ImageHeightWidth_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ImageSize_Category {
            get {
                return ResourceManager.GetString("ImageManipulator_ImageSize_Category", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ImageSize_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_ImageSize_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ImageSize_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_ImageSize_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_ImageWidth_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_ImageWidth_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_InvertImage_Category {
            get {
                return ResourceManager.GetString("ImageManipulator_InvertImage_Category", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_InvertImage_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_InvertImage_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_InvertImage_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_InvertImage_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_MaintainAspectRatio_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_MaintainAspectRatio_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_MaintainAspectRatio_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_MaintainAspectRatio_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_Matrix_Category {
            get {
                return ResourceManager.GetString("ImageManipulator_Matrix_Category", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_Matrix_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_Matrix_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_Matrix_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_Matrix_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_RotationAngle_Category {
            get {
                return ResourceManager.GetString("ImageManipulator_RotationAngle_Category", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_RotationAngle_Description {
            get {
                return ResourceManager.GetString("ImageManipulator_RotationAngle_Description", resourceCulture);
            }
        }
        
        internal static string ImageManipulator_RotationAngle_DisplayName {
            get {
                return ResourceManager.GetString("ImageManipulator_RotationAngle_DisplayName", resourceCulture);
            }
        }
        
        internal static string ImageMatrixEditPanel_Identity_Text {
            get {
                return ResourceManager.GetString("ImageMatrixEditPanel_Identity_Text", resourceCulture);
            }
        }

        internal static string Imprint_ApplicationDataFolder_Category {
            get {
                return ResourceManager.GetString("Imprint_ApplicationDataFolder_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_ApplicationDataFolder_Description {
            get {
                return ResourceManager.GetString("Imprint_ApplicationDataFolder_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_ApplicationDataFolder_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_ApplicationDataFolder_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_Day_Category {
            get {
                return ResourceManager.GetString("Imprint_Day_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_Day_Description {
            get {
                return ResourceManager.GetString("Imprint_Day_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_Day_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_Day_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_DayOfWeek_Category {
            get {
                return ResourceManager.GetString("Imprint_DayOfWeek_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_DayOfWeek_Description {
            get {
                return ResourceManager.GetString("Imprint_DayOfWeek_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_DayOfWeek_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_DayOfWeek_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_DayOfYear_Category {
            get {
                return ResourceManager.GetString("Imprint_DayOfYear_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_DayOfYear_Description {
            get {
                return ResourceManager.GetString("Imprint_DayOfYear_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_DayOfYear_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_DayOfYear_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_False_Description {
            get {
                return ResourceManager.GetString("Imprint_False_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_False_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_False_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_Fixed_Category {
            get {
                return ResourceManager.GetString("Imprint_Fixed_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_Fixed_Description {
            get {
                return ResourceManager.GetString("Imprint_Fixed_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_Fixed_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_Fixed_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_Month_Category {
            get {
                return ResourceManager.GetString("Imprint_Month_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_Month_Description {
            get {
                return ResourceManager.GetString("Imprint_Month_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_Month_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_Month_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_Now_Category {
            get {
                return ResourceManager.GetString("Imprint_Now_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_Now_Description {
            get {
                return ResourceManager.GetString("Imprint_Now_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_Now_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_Now_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_Random_Category {
            get {
                return ResourceManager.GetString("Imprint_Random_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_Random_Description {
            get {
                return ResourceManager.GetString("Imprint_Random_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_Random_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_Random_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_Sequential_Category {
            get {
                return ResourceManager.GetString("Imprint_Sequential_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_Sequential_Description {
            get {
                return ResourceManager.GetString("Imprint_Sequential_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_Sequential_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_Sequential_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_TemplateSequential_Category {
            get {
                return ResourceManager.GetString("Imprint_TemplateSequential_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_TemplateSequential_Description {
            get {
                return ResourceManager.GetString("Imprint_TemplateSequential_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_TemplateSequential_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_TemplateSequential_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_True_Description {
            get {
                return ResourceManager.GetString("Imprint_True_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_True_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_True_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_UserSequential_Category {
            get {
                return ResourceManager.GetString("Imprint_UserSequential_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_UserSequential_Description {
            get {
                return ResourceManager.GetString("Imprint_UserSequential_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_UserSequential_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_UserSequential_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_WeekOfYear_Category {
            get {
                return ResourceManager.GetString("Imprint_WeekOfYear_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_WeekOfYear_Description {
            get {
                return ResourceManager.GetString("Imprint_WeekOfYear_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_WeekOfYear_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_WeekOfYear_DisplayName", resourceCulture);
            }
        }
        
        internal static string Imprint_Year_Category {
            get {
                return ResourceManager.GetString("Imprint_Year_Category", resourceCulture);
            }
        }
        
        internal static string Imprint_Year_Description {
            get {
                return ResourceManager.GetString("Imprint_Year_Description", resourceCulture);
            }
        }
        
        internal static string Imprint_Year_DisplayName {
            get {
                return ResourceManager.GetString("Imprint_Year_DisplayName", resourceCulture);
            }
        }
        
        internal static string InsertableComponent_DisplayName_Category {
            get {
                return ResourceManager.GetString("InsertableComponent_DisplayName_Category", resourceCulture);
            }
        }
        
        internal static string InsertableComponent_DisplayName_DisplayName {
            get {
                return ResourceManager.GetString("InsertableComponent_DisplayName_DisplayName", resourceCulture);
            }
        }
        
        internal static string LabeledField_CellFormat_DisplayName {
            get {
                return ResourceManager.GetString("LabeledField_CellFormat_DisplayName", resourceCulture);
            }
        }
        
        internal static string LabeledField_ContainedProperties__0__Field {
            get {
                return ResourceManager.GetString("LabeledField_ContainedProperties__0__Field", resourceCulture);
            }
        }
        
        internal static string LabeledField_ContainedProperties__0__Label {
            get {
                return ResourceManager.GetString("LabeledField_ContainedProperties__0__Label", resourceCulture);
            }
        }
        
        internal static string LabeledField_ContainedProperties__0__Layout {
            get {
                return ResourceManager.GetString("LabeledField_ContainedProperties__0__Layout", resourceCulture);
            }
        }
        
        internal static string LabeledField_ContainedProperties_A_string_of_text_that_appears_before_the_field__expand_for_more_properties {
            get {
                return ResourceManager.GetString("LabeledField_ContainedProperties_A_string_of_text_that_appears_before_the_field__expand_for_m" +
                        "ore_properties", resourceCulture);
            }
        }
        
        internal static string LabeledField_ContainedProperties_Fields {
            get {
                return ResourceManager.GetString("LabeledField_ContainedProperties_Fields", resourceCulture);
            }
        }
        
        internal static string LabeledField_ContainedProperties_The_field__expand_for_more_properties {
            get {
                return ResourceManager.GetString("LabeledField_ContainedProperties_The_field__expand_for_more_properties", resourceCulture);
            }
        }
        
        internal static string LabeledField_ContainedProperties_The_field_layout__expand_for_more_properties {
            get {
                return ResourceManager.GetString("LabeledField_ContainedProperties_The_field_layout__expand_for_more_properties", resourceCulture);
            }
        }
        
        internal static string LabeledField_FieldSeparator_Description {
            get {
                return ResourceManager.GetString("LabeledField_FieldSeparator_Description", resourceCulture);
            }
        }
        
        internal static string LabeledField_FieldSeparator_DisplayName {
            get {
                return ResourceManager.GetString("LabeledField_FieldSeparator_DisplayName", resourceCulture);
            }
        }
        
        internal static string LabeledField_FieldStartsNewLine_Description {
            get {
                return ResourceManager.GetString("LabeledField_FieldStartsNewLine_Description", resourceCulture);
            }
        }
        
        internal static string LabeledField_FieldStartsNewLine_DisplayName {
            get {
                return ResourceManager.GetString("LabeledField_FieldStartsNewLine_DisplayName", resourceCulture);
            }
        }
        
        internal static string LabeledField_Fragment_Description {
            get {
                return ResourceManager.GetString("LabeledField_Fragment_Description", resourceCulture);
            }
        }
        
        internal static string LabeledField_Fragment_DisplayName {
            get {
                return ResourceManager.GetString("LabeledField_Fragment_DisplayName", resourceCulture);
            }
        }
        
        internal static string LabeledField_LabelCellFormat_DisplayName {
            get {
                return ResourceManager.GetString("LabeledField_LabelCellFormat_DisplayName", resourceCulture);
            }
        }
        
        internal static string LabeledField_LabelStyle_DisplayName {
            get {
                return ResourceManager.GetString("LabeledField_LabelStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string Layout_Complete_Description {
            get {
                return ResourceManager.GetString("Layout_Complete_Description", resourceCulture);
            }
        }
        
        internal static string Layout_News_Description {
            get {
                return ResourceManager.GetString("Layout_News_Description", resourceCulture);
            }
        }
        
        internal static string Layout_Quotation_Description {
            get {
                return ResourceManager.GetString("Layout_Quotation_Description", resourceCulture);
            }
        }
        
        internal static string Layout_Standard_Description {
            get {
                return ResourceManager.GetString("Layout_Standard_Description", resourceCulture);
            }
        }
        
        internal static string ListOfFields_Category_Dynamic_Content {
            get {
                return ResourceManager.GetString("ListOfFields_Category_Dynamic_Content", resourceCulture);
            }
        }
        
        internal static string ListOfFields_ConstantStyle_Category {
            get {
                return ResourceManager.GetString("ListOfFields_ConstantStyle_Category", resourceCulture);
            }
        }
        
        internal static string ListOfFields_ConstantStyle_Description {
            get {
                return ResourceManager.GetString("ListOfFields_ConstantStyle_Description", resourceCulture);
            }
        }
        
        internal static string ListOfFields_ConstantStyle_DisplayName {
            get {
                return ResourceManager.GetString("ListOfFields_ConstantStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string ListOfFields_DefaultDisplayName_List_Of_Fields {
            get {
                return ResourceManager.GetString("ListOfFields_DefaultDisplayName_List_Of_Fields", resourceCulture);
            }
        }
        
        internal static string ListOfFields_Description_A_collection_of_fields__laid_out_in_the_specified_manner {
            get {
                return ResourceManager.GetString("ListOfFields_Description_A_collection_of_fields__laid_out_in_the_specified_manner", resourceCulture);
            }
        }
        
        internal static string ListOfFields_Fields_Category {
            get {
                return ResourceManager.GetString("ListOfFields_Fields_Category", resourceCulture);
            }
        }
        
        internal static string ListOfFields_Fields_Description {
            get {
                return ResourceManager.GetString("ListOfFields_Fields_Description", resourceCulture);
            }
        }
        
        internal static string ListOfFields_Fields_DisplayName {
            get {
                return ResourceManager.GetString("ListOfFields_Fields_DisplayName", resourceCulture);
            }
        }
        
        internal static string ListOfFields_FlowedSeparator_Category {
            get {
                return ResourceManager.GetString("ListOfFields_FlowedSeparator_Category", resourceCulture);
            }
        }
        
        internal static string ListOfFields_FlowedSeparator_Description {
            get {
                return ResourceManager.GetString("ListOfFields_FlowedSeparator_Description", resourceCulture);
            }
        }
        
        internal static string ListOfFields_FlowedSeparator_DisplayName {
            get {
                return ResourceManager.GetString("ListOfFields_FlowedSeparator_DisplayName", resourceCulture);
            }
        }
        
        internal static string ListOfFields_GridColumns_Category {
            get {
                return ResourceManager.GetString("ListOfFields_GridColumns_Category", resourceCulture);
            }
        }
        
        internal static string ListOfFields_GridColumns_Description {
            get {
                return ResourceManager.GetString("ListOfFields_GridColumns_Description", resourceCulture);
            }
        }
        
        internal static string ListOfFields_GridColumns_DisplayName {
            get {
                return ResourceManager.GetString("ListOfFields_GridColumns_DisplayName", resourceCulture);
            }
        }
        
        internal static string ListOfFields_Layout_Category {
            get {
                return ResourceManager.GetString("ListOfFields_Layout_Category", resourceCulture);
            }
        }
        
        internal static string ListOfFields_Layout_Description {
            get {
                return ResourceManager.GetString("ListOfFields_Layout_Description", resourceCulture);
            }
        }
        
        internal static string ListOfFields_Layout_DisplayName {
            get {
                return ResourceManager.GetString("ListOfFields_Layout_DisplayName", resourceCulture);
            }
        }
        
        internal static string ListOfFields_SeparatorStyle_Category {
            get {
                return ResourceManager.GetString("ListOfFields_SeparatorStyle_Category", resourceCulture);
            }
        }
        
        internal static string ListOfFields_SeparatorStyle_Description {
            get {
                return ResourceManager.GetString("ListOfFields_SeparatorStyle_Description", resourceCulture);
            }
        }
        
        internal static string ListOfFields_SeparatorStyle_DisplayName {
            get {
                return ResourceManager.GetString("ListOfFields_SeparatorStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string ListOfFields_TableFormat_Description {
            get {
                return ResourceManager.GetString("ListOfFields_TableFormat_Description", resourceCulture);
            }
        }
        
        internal static string ListOfFields_TableFormat_DisplayName {
            get {
                return ResourceManager.GetString("ListOfFields_TableFormat_DisplayName", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_Category_Advanced {
            get {
                return ResourceManager.GetString("LogicalOperator_Category_Advanced", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_ChainingMode_Category {
            get {
                return ResourceManager.GetString("LogicalOperator_ChainingMode_Category", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_ChainingMode_Description {
            get {
                return ResourceManager.GetString("LogicalOperator_ChainingMode_Description", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_ChainingMode_DisplayName {
            get {
                return ResourceManager.GetString("LogicalOperator_ChainingMode_DisplayName", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_DefaultDisplayName_Logical_Operator {
            get {
                return ResourceManager.GetString("LogicalOperator_DefaultDisplayName_Logical_Operator", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_Description_Two_possible_blocks_of_content__selected_based_on_a_logical_combination_of_two_conditions_ {
            get {
                return ResourceManager.GetString("LogicalOperator_Description_Two_possible_blocks_of_content__selected_based_on_a_logical_combi" +
                        "nation_of_two_conditions_", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_FalseContentContent_Category {
            get {
                return ResourceManager.GetString("LogicalOperator_FalseContentContent_Category", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_FalseContentContent_Description {
            get {
                return ResourceManager.GetString("LogicalOperator_FalseContentContent_Description", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_FalseContentContent_DisplayName {
            get {
                return ResourceManager.GetString("LogicalOperator_FalseContentContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_FirstCondition_Category {
            get {
                return ResourceManager.GetString("LogicalOperator_FirstCondition_Category", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_FirstCondition_Description {
            get {
                return ResourceManager.GetString("LogicalOperator_FirstCondition_Description", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_FirstCondition_DisplayName {
            get {
                return ResourceManager.GetString("LogicalOperator_FirstCondition_DisplayName", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_LogicalOp_Category {
            get {
                return ResourceManager.GetString("LogicalOperator_LogicalOp_Category", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_LogicalOp_Description {
            get {
                return ResourceManager.GetString("LogicalOperator_LogicalOp_Description", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_LogicalOp_DisplayName {
            get {
                return ResourceManager.GetString("LogicalOperator_LogicalOp_DisplayName", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_RenderPredicate_Category {
            get {
                return ResourceManager.GetString("LogicalOperator_RenderPredicate_Category", resourceCulture);
            }
        }
        
        internal static string LogicalOperator_RenderPredicate_Description {
            get {
                return ResourceManager.GetString("LogicalOperator_RenderPredicate_Description", resourceCulture);
            }
        }
    }
}
