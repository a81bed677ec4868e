namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Helpers
{
    using System.Windows;

    /// <summary>
    /// Attached length of a password box's password, set on each change, so that styles can react
    /// to an empty box (the password itself cannot be bound).
    /// </summary>
    public static class PasswordBoxHelper
    {
        public static readonly DependencyProperty PasswordLengthProperty =
            DependencyProperty.RegisterAttached("PasswordLength", typeof(int), typeof(PasswordBoxHelper), new PropertyMetadata(0));
    }
}
