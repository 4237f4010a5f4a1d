using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Application = System.Windows.Application;
using Color = System.Drawing.Color;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using MessageBox = System.Windows.MessageBox;
using Newtonsoft.Json;
using Clipboard = System.Windows.Forms.Clipboard;

namespace DownApp
{
    /// <summary>
    /// RightMenu.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RightMenu : Window
    {
        public RightMenu()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
    }

    /// <summary>
    /// Newtonsoft.Json fills these properties by matching JSON keys to property names, so renaming
    /// a property changes which key it reads.
    /// </summary>
    public class JsonGameList
    {
        public string GameType { get; set; }
        public string FileName { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// A long holds ids beyond the int range without overflow.
        /// </summary>
        public long ID { get; set; }
    }
}
