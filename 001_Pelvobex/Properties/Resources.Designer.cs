namespace Pelvobex.Properties
{
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the strings in Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceMan =
            new ResourceManager("Pelvobex.Properties.Resources", typeof(Resources).Assembly);

        private static string Get(string name)
        {
            return resourceMan.GetString(name);
        }

        internal static string AllFilesFilter { get { return Get("AllFilesFilter"); } }
        internal static string BrowserColumnModified { get { return Get("BrowserColumnModified"); } }
        internal static string BrowserColumnName { get { return Get("BrowserColumnName"); } }
        internal static string BrowserColumnSize { get { return Get("BrowserColumnSize"); } }
        internal static string BrowserMenuTextClearSelections { get { return Get("BrowserMenuTextClearSelections"); } }
        internal static string BrowserMenuTextCreateFolder { get { return Get("BrowserMenuTextCreateFolder"); } }
        internal static string BrowserMenuTextDetails { get { return Get("BrowserMenuTextDetails"); } }
        internal static string BrowserMenuTextList { get { return Get("BrowserMenuTextList"); } }
        internal static string ButtonAbortText { get { return Get("ButtonAbortText"); } }
        internal static string ButtonBrowseText { get { return Get("ButtonBrowseText"); } }
        internal static string ButtonCancelText { get { return Get("ButtonCancelText"); } }
        internal static string ButtonCloseText { get { return Get("ButtonCloseText"); } }
        internal static string ButtonNoText { get { return Get("ButtonNoText"); } }
        internal static string ButtonOKText { get { return Get("ButtonOKText"); } }
        internal static string ButtonRetryText { get { return Get("ButtonRetryText"); } }
        internal static string ButtonYesText { get { return Get("ButtonYesText"); } }
        internal static string CpuId { get { return Get("CpuId"); } }
        internal static string CpuKey { get { return Get("CpuKey"); } }
        internal static string CpuName { get { return Get("CpuName"); } }
        internal static string CurrentDirectoryPrompt { get { return Get("CurrentDirectoryPrompt"); } }
        internal static string DataColumnNameAccDocStatus { get { return Get("DataColumnNameAccDocStatus"); } }
        internal static string DataColumnNameErrors { get { return Get("DataColumnNameErrors"); } }
        internal static string DataColumnNameFullPath { get { return Get("DataColumnNameFullPath"); } }
        internal static string DecryptError { get { return Get("DecryptError"); } }
        internal static string DefaultLoggerExceptionMsg { get { return Get("DefaultLoggerExceptionMsg"); } }
        internal static string DfisXmlRecordTag { get { return Get("DfisXmlRecordTag"); } }
        internal static string EmptyDrive { get { return Get("EmptyDrive"); } }
        internal static string EncyptError { get { return Get("EncyptError"); } }
        internal static string ErrorAccessDenied { get { return Get("ErrorAccessDenied"); } }
        internal static string ErrorBlankDHText { get { return Get("ErrorBlankDHText"); } }
        internal static string ErrorBlankFileName { get { return Get("ErrorBlankFileName"); } }
        internal static string ErrorConververionNotSupported { get { return Get("ErrorConververionNotSupported"); } }
        internal static string ErrorDirectoryBlank { get { return Get("ErrorDirectoryBlank"); } }
        internal static string ErrorFileCreationFields { get { return Get("ErrorFileCreationFields"); } }
        internal static string ErrorFileNotFound { get { return Get("ErrorFileNotFound"); } }
        internal static string ErrorInvalidBasePath { get { return Get("ErrorInvalidBasePath"); } }
        internal static string ErrorInvalidStringValue { get { return Get("ErrorInvalidStringValue"); } }
        internal static string ErrorNetscapeFormatNotSupprted { get { return Get("ErrorNetscapeFormatNotSupprted"); } }
        internal static string ExpirationFormTitle { get { return Get("ExpirationFormTitle"); } }
        internal static string FileControlBaseToolTipBrowseFile { get { return Get("FileControlBaseToolTipBrowseFile"); } }
        internal static string FileControlBaseToolTipBrowseFolder { get { return Get("FileControlBaseToolTipBrowseFolder"); } }
        internal static string FileTextBoxToolTipFile { get { return Get("FileTextBoxToolTipFile"); } }
        internal static string FmtDHIdValue { get { return Get("FmtDHIdValue"); } }
        internal static string FmtDHTextFieldNotFound { get { return Get("FmtDHTextFieldNotFound"); } }
        internal static string FmtDHTextFormatMsg { get { return Get("FmtDHTextFormatMsg"); } }
        internal static string FmtDHTextValue { get { return Get("FmtDHTextValue"); } }
        internal static string FmtDirectoryNotFound { get { return Get("FmtDirectoryNotFound"); } }
        internal static string FmtExpireNotice { get { return Get("FmtExpireNotice"); } }
        internal static string FmtFieldDefFileNotFound { get { return Get("FmtFieldDefFileNotFound"); } }
        internal static string FmtFileNoWriteAccess { get { return Get("FmtFileNoWriteAccess"); } }
        internal static string FmtFormCaptionMsg { get { return Get("FmtFormCaptionMsg"); } }
        internal static string FmtInvalidFieldName { get { return Get("FmtInvalidFieldName"); } }
        internal static string FmtInvalidFileType { get { return Get("FmtInvalidFileType"); } }
        internal static string FmtInvalidFileTypeRange { get { return Get("FmtInvalidFileTypeRange"); } }
        internal static string FmtNoImageFileMsg { get { return Get("FmtNoImageFileMsg"); } }
        internal static string FmtNoImageFileProvided { get { return Get("FmtNoImageFileProvided"); } }
        internal static string FmtUnablePerms { get { return Get("FmtUnablePerms"); } }
        internal static string FmtWillExpirePrompt { get { return Get("FmtWillExpirePrompt"); } }
        internal static string FmtWrongMedia { get { return Get("FmtWrongMedia"); } }
        internal static string FolderBrowserPrompt { get { return Get("FolderBrowserPrompt"); } }
        internal static string InvalidCodeMsg { get { return Get("InvalidCodeMsg"); } }
        internal static string InvalidLicenseError { get { return Get("InvalidLicenseError"); } }
        internal static string InvalidStringParam { get { return Get("InvalidStringParam"); } }
        internal static string LicenseInfoError { get { return Get("LicenseInfoError"); } }
        internal static string MoveMarkerTag { get { return Get("MoveMarkerTag"); } }
        internal static string MyComputer { get { return Get("MyComputer"); } }
        internal static string NewFolder { get { return Get("NewFolder"); } }
        internal static string SelectAll { get { return Get("SelectAll"); } }
        internal static string SelectDirectoryPrompt { get { return Get("SelectDirectoryPrompt"); } }
        internal static string SizeSuffix { get { return Get("SizeSuffix"); } }
        internal static string TempRootTag { get { return Get("TempRootTag"); } }
        internal static string WrongVolume { get { return Get("WrongVolume"); } }
    }
}
