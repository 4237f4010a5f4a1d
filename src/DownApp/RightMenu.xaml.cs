using System.Windows;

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
}
