using System;
using System.Windows.Media;
using StartMenu.Common;
using StartMenu.SettingDialog;
using StartMenu.Start;

namespace StartMenu.Start
{
    /// <summary>
    /// One entry of the right-hand panel. Open runs Action when it is set and otherwise passes Path
    /// and Args to Win32Api.Run. SelectedBrush reads the current color model on every get.
    /// </summary>
    public class RightMenuItem : ItemWithContextMenu
    {
        /// <summary>
        /// A public field rather than a property, assigned through object initializers in the panel
        /// builder.
        /// </summary>
        public Action Action;

        public Brush SelectedBrush
        {
            get { return ColorModel.Instance.CurrentSelected; }
        }

        public string Title { get; set; }
        public string ToolTip { get; set; }
        public string Path { get; set; }
        public string Args { get; set; }

        public override void Open()
        {
            if(Action != null)
            {
                Action();
                return;
            }

            Win32Api.Run(Path, Args);
        }
    }
}
