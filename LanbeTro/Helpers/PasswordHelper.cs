/*
 * Lets a WPF PasswordBox's password take part in data binding through attached properties. Setting
 * Attach to true subscribes to the box's PasswordChanged event, which copies the typed text into
 * the Password attached property. A change to Password from elsewhere is written into the box.
 * IsUpdating marks a copy that came from the box, so the property-changed callback does not write
 * the same value back.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanbeTro.Helpers
{
    public static class PasswordHelper
    {
        #region public methods

        /// <summary>
        /// A dependency property holding the password of the attached password box.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordHelper),
                new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        /// <summary>
        /// A dependency property to attach the password to the password box to get events related to the password to be passed.
        /// </summary>
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordHelper), new PropertyMetadata(default(bool), Attach));

        /// <summary>
        /// A dependency property to prevent password from attaching while the user is already typing the password.
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty = DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordHelper));

        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(AttachProperty, value);
        }

        public static bool GetAttach(DependencyObject dp)
        {
            return (bool)dp.GetValue(AttachProperty);
        }

        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        #endregion

        #region private methods

        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }

        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }

        private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            // Unsubscribing before the assignment stops the box's own PasswordChanged event from
            // running this helper's handler for a value that came from the property. The -= then
            // += pair also leaves exactly one subscription, whether or not Attach added one.
            passwordBox.PasswordChanged -= PasswordChanged;

            if (!GetIsUpdating(passwordBox))
            {
                passwordBox.Password = (string)e.NewValue;
            }

            passwordBox.PasswordChanged += PasswordChanged;
        }

        /// <summary>
        /// Casting with as means targets that are not a PasswordBox are ignored. Old and new values
        /// are checked separately, so switching Attach from true to false removes the handler.
        /// </summary>
        private static void Attach(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            if (passwordBox == null)
                return;

            if ((bool)e.OldValue)
            {
                passwordBox.PasswordChanged -= PasswordChanged;
            }

            if ((bool)e.NewValue)
            {
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            // The flag must be set before SetPassword, because that call's change callback reads
            // it. It is cleared straight after, so later changes from bindings reach the box
            // again.
            SetIsUpdating(passwordBox, true);
            SetPassword(passwordBox, passwordBox.Password);
            SetIsUpdating(passwordBox, false);
        }

        #endregion
    }
}
