// Stands in for the Inspector backend's PDF report: no renderer is rebuilt, a plain HTML page is
// built from the stored audit, its checklists, tasks and photos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using static System.Net.WebUtility;

namespace InspectorServer
{
    public static class Report
    {
        /// <summary>The page, or null when no such audit is stored.</summary>
        public static string Build(Store store, Catalog catalog, Guid auditId)
        {
            lock (store.Lock)
            {
                var row = store.Find("ProcessedAudits", auditId);
                if (row == null || row.Deleted) return null;
                var chain = row.ChainId;
                var audit = Store.ToJson(row);
                var culture = store.Organization(chain)?.Culture ?? "En";
                string L(string key) => HtmlEncode(catalog.Label(key, culture));
                string Name(string type, string field) => (string)store.Get(type, (Guid?)audit[field])?["Name"] ?? "";

                var checkLists = store.Live(chain, "ProcessedCheckLists").Where(c => (Guid?)c["ProcessedAuditId"] == auditId)
                    .OrderBy(c => (int?)c["Order"] ?? 0).ToList();
                var ids = new HashSet<Guid>(checkLists.Select(c => (Guid)c["Id"]));
                var tasks = store.Live(chain, "ProcessedTasks").Where(t => ids.Contains((Guid?)t["ProcessedCheckListId"] ?? Guid.Empty))
                    .OrderBy(t => (int?)t["Order"] ?? 0).ToList();
                var images = store.Live(chain, "ImageInfos").Where(i => (string)i["Url"] != null)
                    .ToLookup(i => (Guid?)i["TaskId"] ?? Guid.Empty);

                var html = new StringBuilder();
                html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>")
                    .Append(HtmlEncode((string)audit["Name"])).Append("</title></head><body>");
                html.Append("<h1>").Append(HtmlEncode((string)audit["Name"])).Append("</h1><table>");
                void Line(string key, string value) =>
                    html.Append("<tr><th align=\"left\">").Append(L(key)).Append("</th><td>").Append(HtmlEncode(value ?? "")).Append("</td></tr>");
                Line("template", Name("AuditTemplates", "AuditTemplateId"));
                Line("inspector", Name("Employees", "InspectorId"));
                Line("object", Name("InspectObjects", "SelectedInspectObjectId"));
                Line("start", When(audit["StartTime"]));
                Line("end", When(audit["EndTime"]));
                Line("closed", (bool?)audit["IsClosed"] == true ? "+" : "-");
                Line("result", Percent(tasks).ToString("0.##", CultureInfo.InvariantCulture) + " %");
                Line("comment", (string)audit["Comment"]);
                html.Append("</table>");

                foreach (var c in checkLists)
                {
                    var own = tasks.Where(t => (Guid?)t["ProcessedCheckListId"] == (Guid)c["Id"]).ToList();
                    html.Append("<h2>").Append(HtmlEncode((string)c["Name"])).Append(" (")
                        .Append(Percent(own).ToString("0.##", CultureInfo.InvariantCulture)).Append(" %)</h2><table border=\"1\">")
                        .Append("<tr><th>").Append(L("task")).Append("</th><th>").Append(L("answer")).Append("</th><th>")
                        .Append(L("note")).Append("</th><th>").Append(L("photos")).Append("</th></tr>");
                    foreach (var t in own)
                    {
                        var answer = (string)t["TaskType"] == "Mark"
                            ? $"{Math.Round(((double?)t["Multiplier"] ?? 0) * ((int?)t["MaxValue"] ?? 0))} / {t["MaxValue"]}"
                            : (string)t["CheckResultTypeString"];
                        if (!string.IsNullOrEmpty((string)t["Answer"])) answer += " " + (string)t["Answer"];
                        html.Append("<tr><td>").Append(HtmlEncode((string)t["Name"]));
                        if (!string.IsNullOrEmpty((string)t["Question"])) html.Append("<br><i>").Append(HtmlEncode((string)t["Question"])).Append("</i>");
                        html.Append("</td><td>").Append(HtmlEncode(answer ?? "")).Append("</td><td>")
                            .Append(HtmlEncode(string.Join(" ", new[] { (string)t["Note"], (string)t["Description"] }.Where(s => !string.IsNullOrEmpty(s)))))
                            .Append("</td><td>");
                        foreach (var image in images[(Guid)t["Id"]])
                            html.Append("<img width=\"160\" src=\"").Append(HtmlEncode((string)image["Url"])).Append("\"> ");
                        html.Append("</td></tr>");
                    }
                    html.Append("</table>");
                }
                return html.Append("</body></html>").ToString();
            }
        }

        private static string When(JToken date) =>
            Sync.Time((string)date)?.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) ?? (string)date;

        /// <summary>As the app counts it: weight times multiplier over weight, Skip (and unset) tasks left out; none gives 100.</summary>
        private static double Percent(IEnumerable<JObject> tasks)
        {
            var counted = tasks.Where(t => (string)t["CheckResultTypeString"] is string r && r != "Skip").ToList();
            var total = counted.Sum(t => (double?)t["Weight"] ?? 0);
            return total == 0 ? 100 : Math.Round(100 * counted.Sum(t => ((double?)t["Weight"] ?? 0) * ((double?)t["Multiplier"] ?? 0)) / total, 2);
        }
    }
}
