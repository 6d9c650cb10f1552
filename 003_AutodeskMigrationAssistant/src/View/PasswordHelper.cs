/*
 * Lets a WPF PasswordBox, whose Password text cannot be bound directly, expose its content as a
 * bindable SecureString attached property. Setting Attach to true hooks the box's PasswordChanged
 * event. From then on, each edit writes the box's SecurePassword into the Password property while
 * a private IsUpdating flag is raised, so the property-changed callback does not write the value
 * back into the box. When Password changes from the binding side instead, the callback rewrites
 * the box text from the new SecureString. Two helpers convert between SecureString and plain
 * string.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.MigrationAssistant.View
{
    public static class PasswordHelper
    {
        /// <summary>
        /// The default value is one SecureString created when the class loads, and every element
        /// with no value of its own shares it. The callback runs each time a new value is stored.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password", typeof(SecureString), typeof(PasswordHelper), new FrameworkPropertyMetadata(new SecureString(), new PropertyChangedCallback(OnPasswordPropertyChanged)));
        /// <summary>
        /// Attach defaults to false, and its callback adds or removes the PasswordChanged handler
        /// as the flag turns on or off.
        /// </summary>
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, new PropertyChangedCallback(Attach)));
        /// <summary>
        /// This flag is set only around PasswordChanged's own write, so OnPasswordPropertyChanged
        /// can tell a change that came from typing from one that came from the bound source.
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty = DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordHelper));

        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(PasswordHelper.AttachProperty, value);
        }

        public static bool GetAttach(DependencyObject dp)
        {
            return (bool)dp.GetValue(PasswordHelper.AttachProperty);
        }

        public static SecureString GetPassword(DependencyObject dp)
        {
            return (SecureString)dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, SecureString value)
        {
            dp.SetValue(PasswordProperty, value);
        }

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
            PasswordBox passwordBox = sender as PasswordBox;
            // The handler is detached while the text is rewritten, because assigning Password
            // below raises PasswordChanged, which would push the value straight back into the
            // property.
            passwordBox.PasswordChanged -= PasswordChanged;

            if (!GetIsUpdating(passwordBox))
            {
                // The text is cleared first, so a new value that is null or not a SecureString
                // leaves the box empty.
                passwordBox.Password = string.Empty;
                if (e.NewValue is SecureString && e.NewValue != null)
                {
                    SecureString pass = (SecureString)e.NewValue;
                    passwordBox.Password = SecureStringToString(pass);
                }
            }
                // The handler is reattached here on every property change, including when
                // IsUpdating skipped the rewrite.
                passwordBox.PasswordChanged += PasswordChanged;
        }

        private static void Attach(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            if (passwordBox == null)
            {
                return;
            }

            // Old and new values are checked separately: false to true only subscribes, true to
            // false only unsubscribes, so the handler is not added twice by this path.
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
            PasswordBox passwordBox = sender as PasswordBox;

            // The flag brackets the write, because SetPassword runs OnPasswordPropertyChanged
            // before returning, and that callback must see the flag to leave the box text alone.
            SetIsUpdating(passwordBox, true);
            SetPassword(passwordBox, passwordBox.SecurePassword);
            SetIsUpdating(passwordBox, false);
        }

        public static string SecureStringToString(SecureString secureString)
        {
            // The SecureString is copied into an unmanaged BSTR and read into a managed string,
            // then the BSTR is zeroed and freed; the returned string is an ordinary managed
            // string.
            IntPtr pTmp = Marshal.SecureStringToBSTR(secureString);
            string normalString = Marshal.PtrToStringBSTR(pTmp);
            Marshal.ZeroFreeBSTR(pTmp);
            return normalString;
        }

        public static SecureString StringToSecureString(string normalString)
        {
            SecureString secureString = new SecureString();
            foreach (char c in normalString)
            {
                secureString.AppendChar(c);
            }
            // The result is made read-only, so callers cannot append to it. A null input makes the
            // foreach throw.
            secureString.MakeReadOnly();
            return secureString;
        }
    }
}
