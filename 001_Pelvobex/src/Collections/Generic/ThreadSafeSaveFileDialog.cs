using System.Threading;
using System.Windows.Forms;

namespace Pelvobex.Collections.Generic
{
    /// <summary>
    /// Shows a <see cref="SaveFileDialog"/> on its own STA thread, so it can be called from any
    /// thread.
    /// </summary>
    public sealed class ThreadSafeSaveFileDialog
    {
        private SaveFileDialog _dialog = new SaveFileDialog();
        private DialogResult _result;

        public SaveFileDialog SaveDialog
        {
            get { return _dialog; }
        }

        public DialogResult ShowDialog()
        {
            Thread thread = new Thread(() => _result = _dialog.ShowDialog());
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            return _result;
        }
    }
}
