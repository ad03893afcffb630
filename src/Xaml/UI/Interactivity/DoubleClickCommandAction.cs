using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CALNOREN.Xaml.UI.Interactivity
{
    /// <summary>
    /// Executes the desired <see cref="ICommand"/> when triggered.
    /// </summary>
    /// <example>
    /// Execute a <see cref="ICommand"/> on a control's (visual or non-visual)
    /// lifetime events (load, unload).
    /// <code lang="XAML">
    /// <![CDATA[
    /// <i:Interaction.Triggers>
    ///    <i:EventTrigger EventName="Loaded">
    ///       <custom:DoubleClickCommandAction Command="{Binding ShowDetailsWindow}" CommandParameter="{Binding ElementName=helloWorldBtn, Path=Content}" />
    ///    </i:EventTrigger>
    /// </i:Interaction.Triggers>
    /// ]]>
    /// </code>
    /// </example>
    public sealed class DoubleClickCommandAction : TriggerAction<DependencyObject>, IDoubleClickAction
    {

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="DoubleClickCommandAction"/>.
        /// </summary>
        public DoubleClickCommandAction()
        {
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets a name to resolve against its new (optional) target. 
        /// </summary>
        public string CommandName
        {
            get { return this.commandName; }
            set
            {
                if (this.CommandName != value)
                {
                    this.commandName = value;
                }
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Invokes the Action.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        protected override void Invoke(object parameter)
        {
            // A detached action has nothing to resolve the command against, so it is a no-op.
            if (this.AssociatedObject != null)
            {
                ICommand command = this.ResolveCommand();
                // CanExecute is checked with the same CommandParameter that Execute gets, so a
                // disabled command is silently skipped.
                if (command != null && command.CanExecute(this.CommandParameter))
                {
                    command.Execute(this.CommandParameter);
                }
            }
        }

        #endregion
        #region Private Fields

        /// <summary>
        /// The command property.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(DoubleClickCommandAction), null);

        /// <summary>
        /// Parameters to CommandParameter.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(DoubleClickCommandAction), null);

        private string commandName;

        #endregion
        #region Public Properties

        /// <summary> 
        /// Gets or sets the Command property. This dependency property 
        /// indicates the object that Execute() will be invoked on. 
        /// This can be optionally bound to an ICommand a la "Command={Binding SimpleCommand}".
        /// </summary> 
        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Command Parameter property.
        /// This dependency property indicates the value that will be passed to 
        /// the command when it is executed.
        /// </summary>
        public object CommandParameter
        {
            get { return this.GetValue(CommandParameterProperty); }
            set { this.SetValue(CommandParameterProperty, value); }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Resolves the command to invoke via the cached <see cref="Command"/>
        /// member or via the value of the <see cref="CommandName"/> property
        /// (used when <see cref="Command"/> is not set).
        /// </summary>
        /// <returns>
        /// Resolved <see cref="ICommand"/> object.
        /// </returns>
        private ICommand ResolveCommand()
        {
            ICommand command = null;
            if (this.Command != null)
            {
                // An explicitly set or bound Command always takes priority over CommandName.
                return this.Command;
            }
            if (this.AssociatedObject != null)
            {
                // Only public instance properties of ICommand type whose name matches CommandName
                // exactly (case-sensitive) are considered.
                foreach (PropertyInfo propertyInfo in this.AssociatedObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (typeof(ICommand).IsAssignableFrom(propertyInfo.PropertyType) && string.Equals(propertyInfo.Name, this.CommandName, StringComparison.Ordinal))
                    {
                        command = (ICommand)propertyInfo.GetValue(this.AssociatedObject, null);
                        // A matching property that currently returns null is skipped and the
                        // search goes on, so a later match can still supply the command.
                        if (command != null)
                        {
                            return command;
                        }
                    }
                }
            }
            // Null is returned when no command is set and nothing matches; Invoke then does
            // nothing.
            return null;
        }


        /// <summary>
        /// The trigger's parameter is not passed on; the command always receives CommandParameter.
        /// </summary>
        void IDoubleClickAction.DoubleClickInvoke()
        {
            this.Invoke(null);
        }

        #endregion

    }
}
