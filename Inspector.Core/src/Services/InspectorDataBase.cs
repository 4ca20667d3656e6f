/*
 * Describes the app's SQLite database for the shared DataBase base class: a constant version
 * identifier, the entity types that become tables, and default rows. A database clear done as part
 * of an upgrade keeps the stored LoginInformation and puts it back after the base rebuilds
 * everything. Creating infrastructure also seeds the default history page filter settings.
 */
using System;
using System.Collections.Generic;
using Common.EntitiesInfrastructure.Entities;
using Common.Interfaces;
using Common.Services;
using Inspector.Core.Entities;
using Inspector.Core.ViewModels;
using JetBrains.Annotations;

namespace Inspector.Core.Services
{
    public class InspectorDataBase : DataBase
    {
       

        [UsedImplicitly]
        public InspectorDataBase(ISQLiteService sqLite) : base(sqLite)
        {
            // Init runs in the constructor, so the overrides below are used while the object is
            // still being built.
            this.Init();
        }

        protected override Guid GetAppDbVersion()
        {
            return Guid.Parse("D569D046-C8D0-4F65-AFDB-CABE7D631C7E");
        }

        /// <summary>
        /// The list of entity types the base class uses for the tables. An entity type missing from
        /// this list gets no table.
        /// </summary>
        protected override List<Type> GetTableTypes()
        {
            var res = new List<Type>();

            //Infrastructure tables
            res.Add(typeof(EntityUpdateEvent));

            // Configuration from server
            res.Add(typeof(AuditTemplate));
            res.Add(typeof(CheckListTemplate));
            res.Add(typeof(TaskTemplate));
            res.Add(typeof(InspectObject));
            res.Add(typeof(Employee));
            res.Add(typeof(EmployeeToInspectObjectBinding));
        
            // Tables with filled data.
            res.Add(typeof(ProcessedAudit));
            res.Add(typeof(ProcessedCheckList));
            res.Add(typeof(ProcessedTask));
            res.Add(typeof(RowForJsonTable));
            res.Add(typeof(ImageInfo));
            res.Add(typeof(Role));
            res.Add(typeof(AuditToRoleBinding));
            res.Add(typeof(ExecutionTask));
            res.Add(typeof(SendReportIntent));
            
            // Scheduling
            res.Add(typeof(ScheduledTaskToEmployeeBinding));
            res.Add(typeof(ScheduledTask));

            return res;
        }

        public override void ClearDBAndCreateInfrastructure(bool isUpgrade = false)
        {
            LoginInformation loginInformation = null;
            // The login is read only for upgrades, and only if RowForJsonTable exists, so a
            // database that lacks that table skips the read instead of querying it.
            if (isUpgrade && this.TableExists(typeof(RowForJsonTable)))
            {
                loginInformation = TryGetSingleton<LoginInformation>();
            }
            
            // False is passed whatever isUpgrade was. The login saved above is the only data this
            // override restores afterwards.
            base.ClearDBAndCreateInfrastructure(false); //conscious false
         
            if (loginInformation != null)
            {
                // The same LoginInformation object is saved back, so other rows that refer to it
                // still match.
                this.Save(loginInformation); //special set to try id - for not breaking refential ineqgrity on this table (with images etc).
            }
        }

        protected override void CreateInfrastructureTabels()
        {
            base.CreateInfrastructureTabels();

            // The new database starts with history filtered to three days and grouped by audits.
            this.Save(new HistoryPageSettings()
            {
                DateStateString = HistoryFilterByDateType.ThreeDays.ToString(),
                HistoryPageStateString = HistoryGroupingType.ByAudits.ToString()
            });
        }
    }
}
