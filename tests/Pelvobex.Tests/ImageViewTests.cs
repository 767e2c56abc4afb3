using System.Reflection;
using System.Windows.Forms;
using Pelvobex.Imager;
using Xunit;

namespace Pelvobex.Tests
{
    public class ImageViewTests
    {
        [Fact]
        public void ProgramOpensTheMainWindowWithItsMenusAndClock()
        {
            Ui.Run(() =>
            {
                string date = null;
                int menus = 0;
                Ui.WhenShown("ImageView", f =>
                {
                    var view = (ImageView)f;
                    date = Ui.Get<ToolStripStatusLabel>(view, "toolStripStatusDate").Text;
                    menus = Ui.Get<MenuStrip>(view, "menuStrip1").Items.Count;
                    f.Close();
                });
                MethodInfo main = typeof(ImageView).Assembly.GetType("Pelvobex.Imager.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                main.Invoke(null, new object[] { new string[0] });
                Assert.False(string.IsNullOrEmpty(date));
                Assert.Equal(4, menus);
            });
        }
    }
}
