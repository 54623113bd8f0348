/*
 * Chooses the data template used to edit a BIOS setting's value from the setting's input type.
 * Single-selection and integer settings get their own templates and any other input type gets the
 * no-selection template. Items that are not BIOS setting view models, or containers that are not
 * framework elements, fall back to the default selection.
 */
using System.Windows;
using System.Windows.Controls;

using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.TemplateSelectors
{
    public class BiosSettingTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object obj, DependencyObject container)
        {
            FrameworkElement templatedElement = container as FrameworkElement;
            BiosSettingItemViewModel setting = obj as BiosSettingItemViewModel;

            if (setting != null && templatedElement != null)
            {
                switch (setting.Setting.InputType)
                {
                    case BiosInputType.SingleSelection:
                        // FindResource searches upward from the container through element and
                        // application resources, and throws if the key is not found.
                        return templatedElement.FindResource("SingleSelectionValueToSetTemplate") as DataTemplate;
                    case BiosInputType.Integer:
                        return templatedElement.FindResource("IntegerValueToSetTemplate") as DataTemplate;
                    default:
                        return templatedElement.FindResource("NoSelectionValueToSetTemplate") as DataTemplate;
                }
            }

            return base.SelectTemplate(obj, container);
        }
    }
}
