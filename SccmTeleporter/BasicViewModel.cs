using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// Base of the view models: property change notification in every form the view models use
    /// (all of them end in <see cref="OnPropertyChanged(string)"/>), a status message and command groups.
    /// </summary>
    public class BasicViewModel : INotifyPropertyChanged
    {
        #region private members
        private string m_messageStatus;
        private IEnumerable<ButtonGroupCommand> m_commandGroups;
        #endregion

        #region properties
        /// <summary>
        /// Gets or sets the status message shown by the view.
        /// </summary>
        public string MessageStatus
        {
            get { return m_messageStatus; }
            // The change is raised even when the value is unchanged, so every assignment notifies
            // the view.
            set
            {
                m_messageStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the groups of commands the view shows as buttons.
        /// </summary>
        public IEnumerable<ButtonGroupCommand> CommandGroups
        {
            get { return m_commandGroups; }
            set
            {
                m_commandGroups = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region property changed
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the given property (the calling member if none is given).
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Passing null explicitly means, by the INotifyPropertyChanged convention, that all
            // properties changed. The handler is read once, so an unsubscribe in between cannot
            // cause a call on null.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the property named by the expression, e.g. <c>() => Name</c>.
        /// </summary>
        public void OnPropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            // Only the property's name is used; the expression is never compiled or evaluated.
            OnPropertyChanged(GetPropertyName(property.Body));
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the given property (the calling member if none is given).
        /// </summary>
        public void FirePropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the given property (the calling member if none is given).
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Returns the name of the property an expression body reads.
        /// </summary>
        internal static string GetPropertyName(Expression body)
        {
            // A conversion (e.g. TProperty is object and the property a value type) wraps the
            // member access in a UnaryExpression; the member is its operand.
            if (body is UnaryExpression unary)
                body = unary.Operand;
            // Anything but a member access, such as a method call or a constant, makes this cast
            // throw InvalidCastException.
            return ((MemberExpression)body).Member.Name;
        }
        #endregion
    }

    /// <summary>
    /// Property change notification naming the property through the view model, e.g. <c>this.OnPropertyChanged(m => m.Name)</c>.
    /// </summary>
    public static class BasicViewModelExtensions
    {
        public static void OnPropertyChanged<TViewModel, TProperty>(this TViewModel viewModel, Expression<Func<TViewModel, TProperty>> property)
            where TViewModel : BasicViewModel
        {
            // Only the last member counts: m => m.Name raises "Name", m => m.Name.Length raises
            // "Length".
            viewModel.OnPropertyChanged(BasicViewModel.GetPropertyName(property.Body));
        }
    }
}
