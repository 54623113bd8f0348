using System.Windows;
using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// The frame of a task wizard; Page is the task's own page, shown as the first step.
    /// </summary>
    public partial class TaskWizardView : UserControl
    {
        public TaskWizardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A dependency property, so that the view's binding sees the page that MainWindow sets
        /// after InitializeComponent.
        /// </summary>
        public static readonly DependencyProperty PageProperty = DependencyProperty.Register("Page", typeof(object), typeof(TaskWizardView));

        public object Page
        {
            get { return GetValue(PageProperty); }
            set { SetValue(PageProperty, value); }
        }
    }
}
