using  System;
using  System.Windows.Forms;
using  System.Threading;


namespace Pelvobex.Imager
{
    public partial class LoadProgressBar : Form
    {
        public int count;

        public LoadProgressBar()
        {
            InitializeComponent();
            count = 0;
        }
        
        /// <summary>
        /// maxCount must be a boxed int. Each step sleeps 400 ms, so 25 steps take about 10 s, and
        /// the bar stops at maxCount - 1. count is not reset, so a later call continues from its
        /// last value.
        /// </summary>
        public void run(object maxCount)
        {
            this.Show();           //Show loading bar form
            this.Focus();
            this.cancelButton.Focus();
            this.Activate();

            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Refresh();
            progressBar.Maximum = (int) maxCount;       //Sets progress bar maximum to inputed value
            progressBar.Minimum = 0;

            do
            {
                progressBar.Value = count++;            //Updates the progress bar
                this.Refresh();
                Thread.Sleep(400);                      //Make the progress bar take about (maxCount * 0.4 s) 
                Application.DoEvents();                 //Lets Cancel close the form
            } while(count < (int)maxCount && !IsDisposed); //to complete
            
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
