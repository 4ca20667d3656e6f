// Stands in for the Inspector backend: its storage, an SQLite file kept through sqlite-net.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace InspectorServer
{
    public sealed class Organization
    {
        [PrimaryKey] public Guid Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public int OrganizationTypeId { get; set; }
        public string OrganizationType { get; set; }
        public string Culture { get; set; }
        public string ReferralJson { get; set; }
        public DateTime Created { get; set; }
    }

    /// <summary>Who may log in: the login (lower case) and a salted password hash of an employee.</summary>
    public sealed class Account
    {
        [PrimaryKey] public Guid EmployeeId { get; set; }
        [Indexed(Unique = true)] public string Login { get; set; }
        public Guid ChainId { get; set; }
        public string Salt { get; set; }
        public string Hash { get; set; }
    }

    /// <summary>One synced entity of an organization: Type is the list name the sync DTOs use.</summary>
    public sealed class EntityRow
    {
        [PrimaryKey] public string Key { get; set; }
        [Indexed(Name = "ix_chain_type", Order = 1)] public Guid ChainId { get; set; }
        [Indexed(Name = "ix_chain_type", Order = 2)] public string Type { get; set; }
        public Guid Id { get; set; }
        [Indexed] public int Revision { get; set; }
        public bool Deleted { get; set; }
        public string Json { get; set; }
    }

    public sealed class ImageBlob
    {
        [PrimaryKey] public Guid Id { get; set; }
        public Guid ChainId { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>A report e-mail the app asked for; recorded only, no mail is sent.</summary>
    public sealed class ReportEmailRequest
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public Guid ChainId { get; set; }
        public Guid AuditId { get; set; }
        public string Email { get; set; }
        public string Source { get; set; }
        public DateTime Requested { get; set; }
    }

    public sealed class PushSubscription
    {
        [PrimaryKey] public string DeviceId { get; set; }
        public Guid EmployeeId { get; set; }
        public Guid ChainId { get; set; }
        public string Culture { get; set; }
        public DateTime Subscribed { get; set; }
    }

    public sealed class Store
    {
        public readonly object Lock = new object();
        public readonly SQLiteConnection Db;

        public Store(string path)
        {
            Db = new SQLiteConnection(path);
            Db.CreateTable<Organization>();
            Db.CreateTable<Account>();
            Db.CreateTable<EntityRow>();
            Db.CreateTable<ImageBlob>();
            Db.CreateTable<ReportEmailRequest>();
            Db.CreateTable<PushSubscription>();
        }

        public static readonly JsonSerializerSettings Raw = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        public static JObject Parse(string json) => JsonConvert.DeserializeObject<JObject>(json, Raw);

        /// <summary>Every write gets the next server revision, so revisions only rise.</summary>
        private int NextRevision() => Db.ExecuteScalar<int>("select ifnull(max(Revision), 0) from EntityRow") + 1;

        public EntityRow Find(string type, Guid id) => Db.Find<EntityRow>(type + "/" + id);

        public JObject Get(string type, Guid? id)
        {
            var row = id == null ? null : Find(type, id.Value);
            return row == null ? null : ToJson(row);
        }

        public static JObject ToJson(EntityRow row)
        {
            var o = Parse(row.Json);
            o["Revision"] = row.Revision;
            return o;
        }

        /// <summary>
        /// Upserts an entity of the organization by Id; an Id held by another organization is refused.
        /// Employees keep their server-side rights: only Name and Deleted come from the app.
        /// </summary>
        public bool Put(string type, Guid chainId, JObject item)
        {
            var id = (Guid?)item["Id"];
            if (id == null || id == Guid.Empty) return false;
            var row = Find(type, id.Value);
            if (row != null && row.ChainId != chainId) return false;
            if (row != null && type == "Employees")
            {
                var merged = Parse(row.Json);
                merged["Name"] = item["Name"];
                merged["Deleted"] = item["Deleted"] ?? false;
                item = merged;
            }
            item = (JObject)item.DeepClone();
            item.Remove("Revision");
            row = new EntityRow
            {
                Key = type + "/" + id.Value, ChainId = chainId, Type = type, Id = id.Value,
                Deleted = (bool?)item["Deleted"] ?? false, Json = item.ToString(Formatting.None), Revision = NextRevision()
            };
            Db.InsertOrReplace(row);
            return true;
        }

        public Guid Add(string type, Guid chainId, object entity)
        {
            var o = JObject.FromObject(entity);
            if (o["Id"] == null) o["Id"] = Guid.NewGuid();
            o["Deleted"] ??= false;
            Put(type, chainId, o);
            return (Guid)o["Id"];
        }

        public List<EntityRow> Rows(Guid chainId, string type, int afterRevision = 0) =>
            Db.Table<EntityRow>().Where(r => r.ChainId == chainId && r.Type == type && r.Revision > afterRevision)
              .ToList().OrderBy(r => r.Revision).ToList();

        public List<JObject> Live(Guid chainId, string type) =>
            Rows(chainId, type).Where(r => !r.Deleted).Select(ToJson).ToList();

        public Organization Organization(Guid? chainId) => chainId == null ? null : Db.Find<Organization>(chainId.Value);

        /// <summary>The employee exists in this organization and is not deleted.</summary>
        public bool IsActiveEmployee(Guid? chainId, Guid? employeeId)
        {
            if (chainId == null || employeeId == null) return false;
            var row = Find("Employees", employeeId.Value);
            return row != null && row.ChainId == chainId.Value && !row.Deleted;
        }
    }
}
