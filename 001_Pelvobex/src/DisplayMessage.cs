using System;
using System.Windows.Forms;

namespace Pelvobex
{
    /// <summary>
    /// Provides a set of consistant messaging windows used throughout an
    /// application.
    /// </summary>
    public static class DisplayMessage
    {
        //*********************************************************************
        //
        // Public Class Methods
        //
        //*********************************************************************

        /// <overloads>
        /// Displays a question message box.
        /// </overloads>
        /// <summary>
        /// Displays a question message box with <b>Yes</b> and 
        /// <b>No</b> buttons.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        public static DialogResult AskQuestion(string text) 
        { 
            // A null title means the box shows the bare product name.
            return AskQuestion(text, null, false);
        } 

        /// <summary>
		/// Displays a question message box with <b>Yes</b> and 
		/// <b>No</b> buttons.
		/// </summary>
		/// <param name="text">
		/// A <see cref="String" /> containing the text to display.
		/// </param>
        /// <param name="allowCancel">
        /// Adds <b>Cancel</b> button to message box.
        /// </param>
		/// <returns>
		/// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
		/// </returns>
        public static DialogResult AskQuestion(string text,
            bool allowCancel) 
        { 
            return AskQuestion(text, null, allowCancel);
        } 

        /// <summary>
		/// Displays a question message box with <b>Yes</b> and 
		/// <b>No</b> buttons.
		/// </summary>
		/// <param name="text">
		/// A <see cref="String" /> containing the text to display.
		/// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title 
        /// information to display.
        /// </param>
		/// <returns>
		/// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
		/// </returns>
        public static DialogResult AskQuestion(string text,
            string titleInformation) 
        { 
            return AskQuestion(text, titleInformation, false);
        } 

        /// <summary>
		/// Displays a question message box with <b>Yes</b> and 
		/// <b>No</b> buttons.
		/// </summary>
		/// <param name="text">
		/// A <see cref="String" /> containing the text to display.
		/// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title 
        /// information to display.
        /// </param>
        /// <param name="allowCancel">
        /// Adds <b>Cancel</b> button to message box.
        /// </param>
		/// <returns>
		/// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
		/// </returns>
        public static DialogResult AskQuestion(
            string text,
            string titleInformation,
            bool allowCancel)
        {
            MessageBoxButtons bp = MessageBoxButtons.YesNo;
            if (allowCancel) bp = MessageBoxButtons.YesNoCancel;
            // Yes is the first button in both YesNo and YesNoCancel, so Enter answers Yes.
            return MessageBox.Show(
                text,
                PrepareTitle(titleInformation),
                bp,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Displays a question message box asking if the operation should
        /// be retried with <b>Retry</b> and <b>Cancel</b> buttons.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        /// <remarks>
        /// The <b>Retry</b> button will be the default button in this message
        /// box, pressing it is the same as pressing <b>Enter</b>.
        /// </remarks>
        public static DialogResult AskRetry(string text) 
        { 
            return AskRetry(text, null, false);
        } 

        /// <summary>
        /// Displays a question message box asking if the operation should
        /// be retried with <b>Retry</b> and <b>Cancel</b> buttons.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <param name="allowAbort">
        /// Replaces <b>Cancel</b> button on message box with <b>Abort</b>
        /// and <b>Ignore</b> buttons.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        /// <remarks>
        /// The <b>Retry</b> button will be the default button in this message
        /// box, pressing it is the same as pressing <b>Enter</b>.
        /// </remarks>
        public static DialogResult AskRetry(string text,
            bool allowAbort) 
        { 
            return AskRetry(text, null, allowAbort);
        } 

        /// <summary>
        /// Displays a question message box asking if the operation should
        /// be retried with <b>Retry</b> and <b>Cancel</b> buttons.
        /// </summary>
		/// <param name="text">
		/// A <see cref="String" /> containing the text to display.
		/// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title information
        /// to display.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        /// <remarks>
        /// The <b>Retry</b> button will be the default button in this message
        /// box, pressing it is the same as pressing <b>Enter</b>.
        /// </remarks>
        public static DialogResult AskRetry(string text,
            string titleInformation) 
        { 
            return AskRetry(text, titleInformation, false);
        }

        /// <summary>
        /// Displays a question message box asking if the operation should
        /// be retried with <b>Retry</b> and <b>Cancel</b> buttons.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title information
        /// to display.
        /// </param>
        /// <param name="allowAbort">
        /// Replaces <b>Cancel</b> button on message box with <b>Abort</b>
        /// and <b>Ignore</b> buttons.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        /// <remarks>
        /// The <b>Retry</b> button will be the default button in this message
        /// box, pressing it is the same as pressing <b>Enter</b>.
        /// </remarks>
        public static DialogResult AskRetry(string text,
            string titleInformation,
            bool allowAbort)
        {
            MessageBoxButtons bp = MessageBoxButtons.RetryCancel;
            MessageBoxDefaultButton db = MessageBoxDefaultButton.Button1;
            if (allowAbort)
            {
                bp = MessageBoxButtons.AbortRetryIgnore;
                // In the AbortRetryIgnore layout Retry is the second button, so the default moves
                // to Button2; Enter means Retry in both layouts.
                db = MessageBoxDefaultButton.Button2;
            }
            return MessageBox.Show(
                text,
                PrepareTitle(titleInformation),
                bp,
                MessageBoxIcon.Question,
                db);
        }

        /// <overloads>
        /// Displays an error message box.
        /// </overloads>
        /// <summary>
        /// Displays an error message box.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        public static DialogResult Error(string text) 
        { 
            // The cast makes the null argument a string, matching the three-argument Error
            // overload.
            return Error(text, (string)null, false);
        } 

        /// <summary>
        /// Displays an error message box.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title information
        /// to display.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        public static DialogResult Error(string text,
            string titleInformation) 
        { 
            return Error(text, titleInformation, false);
        } 

        /// <summary>
        /// Displays an error message box.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <param name="addCancel">
        /// Indicates if <b>Cancel</b> button should be added to message box.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        public static DialogResult Error(string text,
            bool addCancel) 
        { 
            return Error(text, null, addCancel);
        } 

        /// <summary>
        /// Displays an error message box.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title information
        /// to display.
        /// </param>
        /// <param name="addCancel">
        /// Indicates if <b>Cancel</b> button should be added to message box.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        public static DialogResult Error(string text,
            string titleInformation,
            bool addCancel)
        {
            MessageBoxButtons bp = MessageBoxButtons.OK;
            if (addCancel) bp = MessageBoxButtons.OKCancel;
            return MessageBox.Show(
                text,
                PrepareTitle(titleInformation),
                bp,
                MessageBoxIcon.Hand,
                MessageBoxDefaultButton.Button1);
        }

        /// <overloads>
        /// Displays an information message box.
        /// </overloads>
        /// <summary>
        /// Displays an information message box.
        /// </summary>
		/// <param name="text">
		/// A <see cref="String" /> containing the text to display.
		/// </param>
        public static void Information(string text)
        {
            // MessageBoxIcon.Asterisk is the same icon as Information.
            ShowOK(text, null, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Displays an information message box.
        /// </summary>
		/// <param name="text">
		/// A <see cref="String" /> containing the text to display.
		/// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title information
        /// to display.
        /// </param>
        public static void Information(string text, string titleInformation)
        {
            ShowOK(text, titleInformation, MessageBoxIcon.Asterisk);
        }

        /// <overloads>
        /// Displays a retry error message box.
        /// </overloads>
        /// <summary>
        /// Displays a retry error message box. Displays <b>Retry</b> and
        /// <b>Cancel</b> buttons.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        public static DialogResult RetryError(string text) 
        { 
            return RetryError(text, null, false);
        } 

        /// <summary>
        /// Displays a retry error message box. Displays <b>Retry</b> and
        /// <b>Cancel</b> buttons.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <param name="allowAbort">
        /// Replaces <b>Cancel</b> button on message box with <b>Abort</b>
        /// and <b>Ignore</b> buttons.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        public static DialogResult RetryError(string text,
            bool allowAbort) 
        { 
            return RetryError(text, null, allowAbort);
        } 

        /// <summary>
        /// Displays a retry error message box. Displays <b>Retry</b> and
        /// <b>Cancel</b> buttons.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title information
        /// to display.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        public static DialogResult RetryError(string text,
            string titleInformation) 
        { 
            return RetryError(text, titleInformation, false);
        } 

        /// <summary>
        /// Displays a retry error message box. Displays <b>Retry</b> and
        /// <b>Cancel</b> buttons.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title information
        /// to display.
        /// </param>
        /// <param name="allowAbort">
        /// Replaces <b>Cancel</b> button on message box with <b>Abort</b>
        /// and <b>Ignore</b> buttons.
        /// </param>
        /// <returns>
        /// A <see cref="DialogResult" /> will be returned indicating 
        /// which button was pressed.
        /// </returns>
        public static DialogResult RetryError(string text,
            string titleInformation,
            bool allowAbort)
        {
            MessageBoxButtons bp = MessageBoxButtons.RetryCancel;
            if (allowAbort) bp = MessageBoxButtons.AbortRetryIgnore;
            // No default button is passed, so the first button is the default: Retry in
            // RetryCancel and Abort in AbortRetryIgnore. This differs from AskRetry, which keeps
            // Retry as the default.
            return MessageBox.Show(
                text,
                PrepareTitle(titleInformation),
                bp,
                MessageBoxIcon.Hand);
        }

        /// <overloads>
        /// Displays an warning message box.
        /// </overloads>
        /// <summary>
        /// Displays an warning message box.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        public static void Warning(string text)
        {
            // Uses the product name directly, which is the same title PrepareTitle(null) would
            // produce.
            MessageBox.Show(text,
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Displays an warning message box.
        /// </summary>
        /// <param name="text">
        /// A <see cref="String" /> containing the text to display.
        /// </param>
        /// <param name="titleInformation">
        /// A <see cref="String" /> containing the additional title information
        /// to display.
        /// </param>
        public static void Warning(string text, string titleInformation)
        {
            MessageBox.Show(text,
                            PrepareTitle(titleInformation),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Returns a title to use on a message box or window in the
        /// messaging toolkit.
        /// </summary>
        /// <param name="caption">
        /// The caption name. This method will
        /// format the <see cref="Application.ProductName"/> 
        /// and concatinate the <paramref name="caption"/> 
        /// name to form the title.
        /// </param>
        /// <returns>
        /// The title to apply to a message window.
        /// </returns>
        public static string PrepareTitle(string caption)
        {
            // Only null gives the bare product name. An empty caption still goes through the
            // caption format resource.
            if (caption == null)
                return Application.ProductName;
            else return PelvobexBase.Format(
                Properties.Resources.FmtFormCaptionMsg,
                Application.ProductName, caption);
        }

        //*********************************************************************
        //
        // Private Class Methods
        //
        //*********************************************************************

        // executes the MessageBox.Show command with an OK button and the
        // given icon
        private static void ShowOK(string text, string titleInformation, 
            MessageBoxIcon icon) 
        { 
            // The dialog result is discarded because OK is the only button.
            MessageBox.Show(
                text, 
                PrepareTitle(titleInformation), 
                MessageBoxButtons.OK, 
                icon); 
        }
    }
}
