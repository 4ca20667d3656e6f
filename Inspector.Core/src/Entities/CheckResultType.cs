/*
 * Answer states for a check, with NotSelected as the default value 0.
 */
namespace Inspector.Core.Entities
{
    public enum CheckResultType
    {
        NotSelected, Yes, No, Skip
    }
}
