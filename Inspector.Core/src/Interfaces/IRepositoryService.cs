/*
 * Declares a repository service whose only operation is a parameterless Reset.
 */
namespace Inspector.Core.Interfaces
{
    using Common.EntitiesInfrastructure.Entities;
    using Common.Interfaces;
    using Entities;
    using System.Linq.Expressions;

    public interface IRepositoryService
    {
        void Reset();
    }
}
