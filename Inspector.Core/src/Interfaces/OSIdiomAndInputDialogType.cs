/*
 * Enums for platform idiom and for whether an input dialog takes text or e-mail.
 */
namespace Inspector.Core.Interfaces
{
    public enum OSIdiom
    {
        Android,
        iOS,
        Phone
    }

    public enum InputDialogType
    {
        Text,
        Email
    }
}
