using Common.Interfaces;
using Inspector.Core.Interfaces;
using Inspector.Core.ViewModels;

namespace Inspector.Droid.ViewModels
{
    /// <summary>
    ///     Android specific <see cref="AuditEditViewModel"/> class.
    /// </summary>
    sealed class AndroidAuditEditViewModel : AuditEditViewModel
    {
        /// <summary>
        ///     Initializes a new instance of <see cref="AndroidAuditEditViewModel"/> class.
        /// </summary>
        /// <param name="entityService"><see cref="IEntityService"/> instance.</param>
        /// <param name="businessLogicService"><see cref="IBusinessLogicService"/> instance.</param>
        /// <param name="popUpController"><see cref="IPopUpController"/> instance.</param>
        public AndroidAuditEditViewModel(IEntityService entityService,
                                         IBusinessLogicService businessLogicService,
                                         IPopUpController popUpController) : base(entityService, businessLogicService, popUpController)
        {
        }
    }

}
