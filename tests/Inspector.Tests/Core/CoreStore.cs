/*
 * Builds the app's real service stack for a test over a fresh temp SQLite file and signs in a new
 * employee. The dispatcher is registered in Mvx first, then each service is built on the one
 * before it; the employee is saved before the login record that names its Id.
 */
using System;
using Common.Services;
using Inspector.Core.Entities;
using Inspector.Core.Services;
using Inspector.Tests.Common;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace Inspector.Tests.Core
{
	/// <summary>The app's own database, entity, session and business services over a temp SQLite file, with a signed-in employee.</summary>
	public sealed class CoreStore
	{
		public readonly InspectorDataBase DataBase;
		public readonly EntityService Entities;
		public readonly AppSessionService Session;
		public readonly BusinessLogicService Logic;
		public readonly Employee User;

		public CoreStore(bool userIsAdmin = false)
		{
			Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxMainThreadDispatcher(true));
			DataBase = new InspectorDataBase(new TempSQLite());
			Entities = new EntityService(DataBase);
			Session = new AppSessionService(Entities);
			Logic = new BusinessLogicService(Entities, Session);
			User = new Employee { Name = "inspector", IsAdminInInspector = userIsAdmin };
			Entities.Save(User);
			// Names User as the signed-in employee, so the tests can expect audits to carry
			// User.Id as InspectorId.
			Entities.SaveAsSingleton(new LoginInformation { AuthorizedEmployeeId = User.Id, Login = "inspector", Password = "pw" });
		}

		/// <summary>
		/// Returns the same instance after Save, so tests can use its Id right away.
		/// </summary>
		public T Save<T>(T entity) where T : global::Common.EntitiesInfrastructure.Entities.Entity, new()
		{
			Entities.Save(entity);
			return entity;
		}
	}
}
