/*
 * Wraps a role as a picker row whose text is the role name. It also offers one shared empty row,
 * with IsEmpty true, whose text is the resource saying the audit is available to everyone.
 */
using Inspector.Core.Entities;
using JetBrains.Annotations;

namespace Inspector.Core.ViewModels
{
    public class RoleItemSelectorModel : BindablePickerRow
    {
        [NotNull]
        public static readonly RoleItemSelectorModel Empty = new RoleItemSelectorModel();

        public override bool IsEmpty { get; }

        [NotNull]
        public Role Role { get; }

        private RoleItemSelectorModel()
        {
            IsEmpty = true;
            StringView = Resources.AuditIsAvailableForEveryOne;
        }

        public RoleItemSelectorModel([NotNull] Role role)
        {
            IsEmpty = false;
            Role = role;
            StringView = role.Name;
        }
    }
}
