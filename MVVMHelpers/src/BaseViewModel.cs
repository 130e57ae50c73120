/*
 * Gives view models change notification. Subclasses call RaisePropertyChanged with a name or with
 * a lambda such as () => Title. The lambda form reads the property name from the expression tree
 * and passes it to the string form, which raises PropertyChanged on this instance.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace MVVMHelpers
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Skips walking the expression tree when no handler is attached.
            if (PropertyChanged != null)
            {
                RaisePropertyChanged(GetPropertyName(propertyExpression));
            }
        }

        private string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            // Only a property read yields a name; field reads and method calls fall through.
            if (propertyExpression.Body is MemberExpression)
            {
                MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
                PropertyInfo property = memberExpression.Member as PropertyInfo;
                if (property != null)
                {
                    return property.Name;
                }
            }
            return "";
        }
    }
}
