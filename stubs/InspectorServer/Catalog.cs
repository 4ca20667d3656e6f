// Stands in for the Inspector backend: its fixed catalog (organization types, roles, shared audit
// templates, texts), read from data/catalog.json, and the copying of a template into an organization.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace InspectorServer
{
    /// <summary>A text in each culture the app knows (keys "En", "Ru"); falls back to En.</summary>
    public sealed class Text : Dictionary<string, string>
    {
        public Text() : base(StringComparer.OrdinalIgnoreCase) { }

        public string In(string culture) =>
            TryGetValue(culture ?? "En", out var s) || TryGetValue("En", out s) ? s : Values.FirstOrDefault();
    }

    public sealed class OrganizationTypeInfo
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public Text Name { get; set; }
        public string Image { get; set; }
    }

    public sealed class TaskInfo
    {
        public Text Name { get; set; }
        public Text Question { get; set; }
        public Text Description { get; set; }
        public string TaskType { get; set; } = "Question";
        public int Weight { get; set; } = 50;
        public int MaxValue { get; set; }
        public bool RequiredQuestion { get; set; }
        public bool CanSkipTask { get; set; } = true;
        public bool RequirePhoto { get; set; }
    }

    public sealed class CheckListInfo
    {
        public Text Name { get; set; }
        public bool RequireVerifiable { get; set; } = true;
        public List<TaskInfo> Tasks { get; set; } = new List<TaskInfo>();
    }

    public sealed class TemplateInfo
    {
        public Guid Id { get; set; }
        public string OrganizationType { get; set; }
        public Text Name { get; set; }
        public Text Description { get; set; }
        public List<CheckListInfo> CheckLists { get; set; } = new List<CheckListInfo>();
    }

    public sealed class Catalog
    {
        public List<OrganizationTypeInfo> OrganizationTypes { get; set; } = new List<OrganizationTypeInfo>();
        public List<Text> Roles { get; set; } = new List<Text>();
        public Text Administrator { get; set; }
        public Text NewAppBody { get; set; }
        public Text NewAppButton { get; set; }
        public Dictionary<string, Text> ReportLabels { get; set; } = new Dictionary<string, Text>();
        public List<TemplateInfo> Templates { get; set; } = new List<TemplateInfo>();

        public static Catalog Load(string path) => JsonConvert.DeserializeObject<Catalog>(File.ReadAllText(path));

        /// <summary>"En", "Ru" or the enum's number as the app sends CultureType; anything else is En.</summary>
        public static string Culture(string value) =>
            Enum.TryParse(value, true, out CultureType c) && Enum.IsDefined(typeof(CultureType), c) ? c.ToString() : "En";

        public string Label(string key, string culture) => ReportLabels.TryGetValue(key, out var t) ? t.In(culture) : key;

        /// <summary>Copies a shared template, its checklists and tasks into the organization under new ids.</summary>
        public Guid CopyTemplate(Store store, Guid chainId, TemplateInfo t, string culture)
        {
            var auditId = store.Add("AuditTemplates", chainId, new { Name = t.Name.In(culture), Description = t.Description?.In(culture) ?? "" });
            for (var i = 0; i < t.CheckLists.Count; i++)
            {
                var c = t.CheckLists[i];
                var checkListId = store.Add("CheckListTemplates", chainId,
                    new { Name = c.Name.In(culture), Order = i, c.RequireVerifiable, AuditTemplateId = auditId });
                for (var j = 0; j < c.Tasks.Count; j++)
                {
                    var k = c.Tasks[j];
                    store.Add("TaskTemplates", chainId, new
                    {
                        Name = k.Name.In(culture), Order = j, Question = k.Question?.In(culture), k.RequiredQuestion, k.CanSkipTask,
                        k.RequirePhoto, Description = k.Description?.In(culture) ?? "", CheckListId = checkListId, k.Weight,
                        k.TaskType, k.MaxValue
                    });
                }
            }
            return auditId;
        }
    }

    public enum CultureType { Ru = 0, En = 1 }
}
