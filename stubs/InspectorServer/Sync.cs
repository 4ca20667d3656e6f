// Stands in for the Inspector backend: the sync, per entity type with rising server revisions, as
// SyncRequest/SyncResponce carry them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace InspectorServer
{
    public static class Sync
    {
        /// <summary>List name, its known-revision field, and whether the app uploads that list.</summary>
        private static readonly (string List, string Revision, bool Upload)[] Kinds =
        {
            ("AuditTemplates", "AuditTemplateKnownServerRevision", true),
            ("AuditToRoleBindings", "AuditToRoleBindingKnowServerRevision", true),
            ("EmployeeToInspectObjectBindings", "EmployeeToInspectObjectBindingKnowServerRevision", true),
            ("CheckListTemplates", "CheckListTemplateKnownServerRevision", true),
            ("TaskTemplates", "TaskTemplateKnownServerRevision", true),
            ("ProcessedAudits", "ProcessedAuditKnownServerRevision", true),
            ("ProcessedCheckLists", "ProcessedCheckListKnownServerRevision", true),
            ("ProcessedTasks", "ProcessedTaskKnownServerRevision", true),
            ("Employees", "EmployeeKnownServerRevision", true),
            ("InspectObjects", "InspectObjectKnownServerRevision", false),
            ("ImageInfos", "ImageInfosKnownServerRevision", false),
            ("ExecutionTasks", "ExecutionTaskKnowServerRevision", true),
            ("Roles", "RoleKnownServerRevision", false),
            ("ScheduledTasks", "ScheduledTasksKnownServerRevision", true),
            ("ScheduledTaskToEmployeeBindings", "ScheduledTaskToEmployeeBindingsKnownRevision", false),
        };

        public static JObject Run(Store store, JObject request)
        {
            var chainId = (Guid?)request["ChainId"];
            var response = new JObject { ["Success"] = true, ["Error"] = null };
            lock (store.Lock)
            {
                var organization = store.Organization(chainId);
                if (organization == null || !store.IsActiveEmployee(chainId, (Guid?)request["LoginEmployeeId"]))
                {
                    response["ResultState"] = (int)SyncResultState.Unauthorized;
                    return response;
                }

                var chain = chainId.Value;
                store.Db.RunInTransaction(() =>
                {
                    foreach (var kind in Kinds.Where(k => k.Upload))
                        foreach (var item in (request[kind.List] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                            store.Put(kind.List, chain, item);

                    foreach (var intent in (request["SendReportIntents"] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                    {
                        var auditId = (Guid?)intent["ProcessedAuditId"];
                        if (auditId != null && store.Find("ProcessedAudits", auditId.Value)?.ChainId == chain)
                            store.Db.Insert(new ReportEmailRequest
                            {
                                ChainId = chain, AuditId = auditId.Value, Email = organization.Email, Source = "sync intent", Requested = DateTime.UtcNow
                            });
                    }
                });

                var inHistory = HistoryWindow(store, chain, (int?)request["DaysDownloadForHistory"]);
                foreach (var kind in Kinds)
                {
                    var known = (int?)request[kind.Revision] ?? 0;
                    var rows = store.Rows(chain, kind.List, known);
                    response[kind.Revision] = rows.Count == 0 ? known : Math.Max(known, rows.Max(r => r.Revision));
                    response[kind.List] = new JArray(rows.Select(Store.ToJson).Where(o => inHistory(kind.List, o)));
                }
                response["ResultState"] = (int)SyncResultState.Success;
            }
            return response;
        }

        /// <summary>
        /// With DaysDownloadForHistory set, closed audits that started before that many days ago
        /// (and their checklists and tasks) are left out; open and deleted ones always go.
        /// </summary>
        private static Func<string, JObject, bool> HistoryWindow(Store store, Guid chain, int? days)
        {
            if (days == null) return (list, o) => true;
            var from = DateTime.Today.AddDays(-days.Value);
            var audits = store.Rows(chain, "ProcessedAudits").Select(Store.ToJson)
                .ToDictionary(a => (Guid)a["Id"], a => (bool?)a["Deleted"] == true || (bool?)a["IsClosed"] != true || Start(a) >= from);
            var checkLists = store.Rows(chain, "ProcessedCheckLists").Select(Store.ToJson)
                .ToDictionary(c => (Guid)c["Id"], c => (Guid?)c["ProcessedAuditId"]);
            bool Audit(Guid? id) => id == null || !audits.TryGetValue(id.Value, out var keep) || keep;
            return (list, o) => list switch
            {
                "ProcessedAudits" => Audit((Guid)o["Id"]),
                "ProcessedCheckLists" => Audit((Guid?)o["ProcessedAuditId"]),
                "ProcessedTasks" => Audit(checkLists.TryGetValue((Guid?)o["ProcessedCheckListId"] ?? Guid.Empty, out var a) ? a : null),
                _ => true
            };
        }

        public static DateTime Start(JObject audit) => Time((string)audit["StartTime"]) ?? DateTime.MaxValue;

        /// <summary>A date as the app's JSON writes it, in this machine's local time.</summary>
        public static DateTime? Time(string text)
        {
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var t)) return null;
            return t.Kind == DateTimeKind.Utc ? t.ToLocalTime() : t;
        }
    }
}
