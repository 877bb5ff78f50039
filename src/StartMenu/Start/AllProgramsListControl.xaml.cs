/*
 * Hosts the program tree control and passes Init through to it; that Init reads the root items
 * from the shared Database and so waits until one is available.
 */
namespace StartMenu.Start
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;
        using System.Windows.Threading;
    using AllApps;
    using TreeViewWithViewModelDemo.LoadOnDemand;



    /// <summary>
    /// Interaction logic for AllProgramsListControl.xaml
    /// </summary>
    public partial class AllProgramsListControl : UserControl
    {
        public AllProgramsListControl()
        {
            InitializeComponent();
        }

        public void Init()
        {
            loadOnDemandDemoControl.Init();         
        }      
    }
}
