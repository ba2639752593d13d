namespace Welvarix.Controls.Language
{
    internal partial class Package
    {
        internal static string SplineEditor_AllCurvatureBlock_Text
        {
            get { return ResourceManager.GetString("SplineEditor_AllCurvatureBlock_Text", resourceCulture); }
        }

        internal static string SplineEditor_AutoCloseCurveContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_AutoCloseCurveContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_AxisContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_AxisContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_BorderContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_BorderContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_ButtonLeftContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_ButtonLeftContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_CenterContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_CenterContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_CenterOfLeftContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_CenterOfLeftContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_CloseCurveContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_CloseCurveContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_ConfigurationContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_ConfigurationContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_ContinueDrawCurveContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_ContinueDrawCurveContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_CoordinateOriginContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_CoordinateOriginContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_DataContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_DataContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_ExportKeyPointContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_ExportKeyPointContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_FileDialog_Filter
        {
            get { return ResourceManager.GetString("SplineEditor_FileDialog_Filter", resourceCulture); }
        }

        internal static string SplineEditor_GridLineContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_GridLineContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_GridLineStyle_Both
        {
            get { return ResourceManager.GetString("SplineEditor_GridLineStyle_Both", resourceCulture); }
        }

        internal static string SplineEditor_GridLineStyle_Horizontal
        {
            get { return ResourceManager.GetString("SplineEditor_GridLineStyle_Horizontal", resourceCulture); }
        }

        internal static string SplineEditor_GridLineStyle_None
        {
            get { return ResourceManager.GetString("SplineEditor_GridLineStyle_None", resourceCulture); }
        }

        internal static string SplineEditor_GridLineStyle_Vertical
        {
            get { return ResourceManager.GetString("SplineEditor_GridLineStyle_Vertical", resourceCulture); }
        }

        internal static string SplineEditor_ImportKeyPointContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_ImportKeyPointContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_Messages_ClearAllCurves
        {
            get { return ResourceManager.GetString("SplineEditor_Messages_ClearAllCurves", resourceCulture); }
        }

        internal static string SplineEditor_Messages_ExportFail
        {
            get { return ResourceManager.GetString("SplineEditor_Messages_ExportFail", resourceCulture); }
        }

        internal static string SplineEditor_Messages_ExportSuccess
        {
            get { return ResourceManager.GetString("SplineEditor_Messages_ExportSuccess", resourceCulture); }
        }

        internal static string SplineEditor_Messages_NumberRange
        {
            get { return ResourceManager.GetString("SplineEditor_Messages_NumberRange", resourceCulture); }
        }

        internal static string SplineEditor_Messages_ReadFileFail
        {
            get { return ResourceManager.GetString("SplineEditor_Messages_ReadFileFail", resourceCulture); }
        }

        internal static string SplineEditor_Messages_WriteFileFail
        {
            get { return ResourceManager.GetString("SplineEditor_Messages_WriteFileFail", resourceCulture); }
        }

        internal static string SplineEditor_NewCurveContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_NewCurveContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_RefactorCoordinateContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_RefactorCoordinateContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_SelectedCurvatureBlock_Text
        {
            get { return ResourceManager.GetString("SplineEditor_SelectedCurvatureBlock_Text", resourceCulture); }
        }

        internal static string SplineEditor_SetDefaultCurvatureBlock_Text
        {
            get { return ResourceManager.GetString("SplineEditor_SetDefaultCurvatureBlock_Text", resourceCulture); }
        }

        internal static string SplineEditor_TicksContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_TicksContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_UIElementsContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_UIElementsContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_ValueLabelsContexMenu_Header
        {
            get { return ResourceManager.GetString("SplineEditor_ValueLabelsContexMenu_Header", resourceCulture); }
        }

        internal static string SplineEditor_XAsisMaxvalueBlock_Text
        {
            get { return ResourceManager.GetString("SplineEditor_XAsisMaxvalueBlock_Text", resourceCulture); }
        }

        internal static string SplineEditor_XAsisTickNum_Text
        {
            get { return ResourceManager.GetString("SplineEditor_XAsisTickNum_Text", resourceCulture); }
        }

        internal static string SplineEditor_YAsisMaxvalueBlock_Text
        {
            get { return ResourceManager.GetString("SplineEditor_YAsisMaxvalueBlock_Text", resourceCulture); }
        }

        internal static string SplineEditor_YAsisTickNum_Text
        {
            get { return ResourceManager.GetString("SplineEditor_YAsisTickNum_Text", resourceCulture); }
        }
    }
}
