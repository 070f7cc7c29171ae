/*
 * Code-behind for a WPF upload status panel. It switches its host window to software rendering
 * once the control is loaded and forwards each button click to the mainForm held in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace IxriTix
{
	/// <summary>
	/// Interaction logic for UploadStatusList.xaml
	/// </summary>

    public partial class UploadStatusList : UserControl
	{
		public UploadStatusList()
		{
            this.InitializeComponent();

            // Render in software once the control is attached to a window.
            this.Loaded += (sender, e) =>
            {
                PresentationSource source = PresentationSource.FromVisual(this);
                // Null when the control is not connected to a presentation source, in which case
                // nothing changes.
                if (source == null)
                    return;

                HwndTarget target = source.CompositionTarget as HwndTarget;
                // RenderMode applies to the whole HwndTarget, so every WPF visual in that window
                // renders in software.
                if (target != null)
                    target.RenderMode = RenderMode.SoftwareOnly;
            };
		}

        /// <summary>
        /// Each handler casts DataContext, so DataContext must hold a mainForm or the click throws.
        /// </summary>
        void StopEverything_OnClick(object sender, RoutedEventArgs e)
        {
            ((mainForm)DataContext).StopEverything_Click();
        }

        void RetryEverything_OnClick(object sender, RoutedEventArgs e)
        {
            ((mainForm)DataContext).RetryEverything_Click();
        }

        /// <summary>
        /// Passes the clicked button along as sender.
        /// </summary>
        void Stop_OnClick(object sender, RoutedEventArgs e)
        {
            ((mainForm)DataContext).CancelJobButtonClicked(sender);
        }

        void Retry_OnClick(object sender, RoutedEventArgs e)
        {
            ((mainForm)DataContext).RetryJobButtonClicked(sender);
        }

        void ClearErrors(object sender, RoutedEventArgs e)
        {
            ((mainForm)DataContext).ClearErrors();
        }
    }
}
