/*
 * Turns a static array of organization type templates into a list of bindable rows, each holding a
 * type code, a display name, image data and a command. A caller must assign
 * OrganizationTypeTemplates before Start runs; Start then builds the rows. Both a row's command
 * and the list-level command go to the external audit templates screen, passing that row's
 * organization type as the parameter.
 */
using System.Collections.Generic;
using System.Linq;
using Inspector.Core.Entities;
using Inspector.Core.WebDto;
using Inspector.Core.WebDto.EntityDto;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    public sealed class OrganizationTypeTemplateRowModel : BaseViewModel
    {
        public OrganizationTypeTemplateRowModel([NotNull] string organizationType, [NotNull] string organizationTypeName, [NotNull] string imageData,
                                                [NotNull] System.Action<OrganizationTypeTemplateRowModel> loadExternalAuditTemplates)
        {
            // The command passes this row back to the callback, so the handler learns which row
            // was tapped without the view supplying a parameter.
            LoadExternalAuditTemplatesCommand = new MvxCommand(() => loadExternalAuditTemplates(this));
            OrganizationType = organizationType;
            OrganizationTypeName = organizationTypeName;
            ImageData = imageData;
        }

        [NotNull]
        public string OrganizationType { get; }

        [NotNull]
        public string OrganizationTypeName { get; }

        [NotNull]
        public string ImageData { get; }

        [NotNull]
        public MvxCommand LoadExternalAuditTemplatesCommand { get; }
    }

    public class OrganizationTypeTemplatesViewModel : BaseViewModel
    {
        [UsedImplicitly]
        public OrganizationTypeTemplatesViewModel()
        {
            LoadExternalAuditTemplatesCommand = new MvxCommand<OrganizationTypeTemplateRowModel>(LoadExternalAuditTemplates);
        }

        /// <summary>
        /// Static, so it outlives any instance; when it is null at Start, Rows stays empty.
        /// </summary>
        internal static OrganizationTypeTemplateDto[] OrganizationTypeTemplates { get; set; }

        [UsedImplicitly]
        public List<OrganizationTypeTemplateRowModel> Rows => _rows;

        public MvxCommand<OrganizationTypeTemplateRowModel> LoadExternalAuditTemplatesCommand { get; }

        public override void Start()
        {
            base.Start();
            // New rows are appended to the existing list rather than replacing it. Each row gets
            // the same navigation method that the list-level command uses.
            if (OrganizationTypeTemplates != null)
                _rows.AddRange(OrganizationTypeTemplates.
                                   Select(
                                          t =>
                                          new OrganizationTypeTemplateRowModel(t.OrganizationType, t.OrganizationTypeName, t.ImageData,
                                                                               LoadExternalAuditTemplates))
                    );
        }

        private void LoadExternalAuditTemplates([NotNull] OrganizationTypeTemplateRowModel row)
        {
            // The anonymous object's property name, organizationType, becomes the name of the
            // navigation parameter for the target view model.
            ShowViewModel<ExternalAuditTemplatesViewModel>(new { organizationType = row.OrganizationType });
        }

        private readonly List<OrganizationTypeTemplateRowModel> _rows = new List<OrganizationTypeTemplateRowModel>();
    }
}
