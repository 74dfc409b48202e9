/*
 * Applies the texts of one category to a view by reflection. Each key in the category names a
 * property on the view's type or, when no such property exists, a field. Control members get their
 * Text set through SafeInvoke, string members are assigned the text, and keys that match nothing
 * or a member of another type are skipped.
 */
using System.Windows.Forms;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.MVP;
using Microsoft.Practices.Unity;
using System.Reflection;

namespace Jaltedex.CTDS.Support
{
    public class FormLocalizator : IViewLocalizator
    {
        [Dependency]
        public ApplicationTexts ApplicationTexts { private get; set; }

        public void Localize(IView view, string category)
        {
            var type = view.GetType();
            foreach (var key in ApplicationTexts.GetKeys(category))
            {
                // A property match wins, and the field lookup runs only when no property with this
                // key's name is found.
                var property = type.GetPropertyRecursive(key);
                if (property != null)
                {
                    if (typeof(Control).IsAssignableFrom(property.PropertyType))
                    {
                        var control = (Control)property.GetValue(view, null);
                        control.SafeInvoke(x => x.Text = ApplicationTexts.Get(category, key));
                    }
                    else if (property.PropertyType == typeof(string))
                    {
                        // A string property receives the raw text, for example the invalid-field
                        // message a view shows next to a field.
                        property.SetValue(view, ApplicationTexts.Get(category, key), null);
                    }
                }
                else
                {
                    var field = type.GetFieldRecursive(key);
                    if (field != null)
                    {
                        if (typeof(Control).IsAssignableFrom(field.FieldType))
                        {
                            var control = (Control)field.GetValue(view);
                            control.SafeInvoke(x => x.Text = ApplicationTexts.Get(category, key));
                        }
                        else if (field.FieldType == typeof(string))
                        {
                            field.SetValue(view, ApplicationTexts.Get(category, key));
                        }
                    }
                }
            }
        }
    }
}
