/*
 * Picker row for one organization type, keeping its server id, showing its name through StringView
 * and never reporting itself empty.
 */
namespace Inspector.Core.ViewModels
{
    public sealed class OrganizationTypeSelectorModel : BindablePickerRow
    {
        public OrganizationTypeSelectorModel(int id, string name)
        {
            OrganizationTypeId = id;
            StringView = name;
            IsEmpty = false;
        }

        public int OrganizationTypeId { get; }

        public override bool IsEmpty { get; }
    }
}
