// Stands in for the Inspector backend: the HTTP endpoints the app's RestService and
// ServerCommunicationService call, as an ASP.NET Core minimal API over the SQLite store.
// Settings (command-line --key value or environment variable): --urls / ASPNETCORE_URLS, else
// --port / INSPECTOR_SERVER_PORT (default 8088, always on 127.0.0.1); --db / INSPECTOR_SERVER_DB
// (default inspector-server.db3 in the working directory); --catalog / INSPECTOR_SERVER_CATALOG
// (default data/catalog.json beside the program); INSPECTOR_SERVER_NEW_APP_VERSION_URL (unset: no new version).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using InspectorServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
string Setting(string key, string env) => builder.Configuration[key] ?? builder.Configuration[env];
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls($"http://127.0.0.1:{Setting("port", "INSPECTOR_SERVER_PORT") ?? "8088"}");
var dbPath = Path.GetFullPath(Setting("db", "INSPECTOR_SERVER_DB") ?? "inspector-server.db3");
var catalog = Catalog.Load(Setting("catalog", "INSPECTOR_SERVER_CATALOG") ?? Path.Combine(AppContext.BaseDirectory, "data", "catalog.json"));
var newAppUrl = builder.Configuration["INSPECTOR_SERVER_NEW_APP_VERSION_URL"];
var store = new Store(dbPath);
var app = builder.Build();
Console.WriteLine($"Inspector server stand-in, database {dbPath}");

// One line per request; a body that is not JSON of the expected shape is refused as the callers
// expect: non-2xx + ErrorDto.
app.Use(async (ctx, next) =>
{
    try { await next(); }
    catch (JsonException e) when (!ctx.Response.HasStarted)
    {
        await Http.Error(400, ErrorCode.IncorrectInputData, e.Message).ExecuteAsync(ctx);
    }
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
});

app.MapPost("/common/register_organization", async (HttpRequest r) =>
{
    var info = await Http.Body<OrganizationRegistrationInfoDto>(r);
    var problem = info == null ? "Empty request"
        : string.IsNullOrWhiteSpace(info.Name) ? "Name is required"
        : string.IsNullOrWhiteSpace(info.Email) || !Regex.IsMatch(info.Email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? "Email is not valid"
        : string.IsNullOrWhiteSpace(info.Phone) ? "Phone is required"
        : string.IsNullOrWhiteSpace(info.Password) ? "Password is required" : null;
    if (problem != null) return Http.Error(400, ErrorCode.DtoValidationError, problem);
    var type = catalog.OrganizationTypes.FirstOrDefault(t => t.Id == info.OrganizationTypeId);
    if (info.OrganizationTypeId != 0 && type == null) return Http.Error(400, ErrorCode.IncorrectInputData, "Unknown organization type");
    var login = info.Email.Trim().ToLowerInvariant();
    var culture = Enum.IsDefined(info.PdfReportCultureType) ? info.PdfReportCultureType.ToString() : "En";
    lock (store.Lock)
    {
        if (store.Db.Find<Account>(a => a.Login == login) != null)
            return Http.Error(409, ErrorCode.EmployeeWithSameEmailExists, "An employee with this e-mail already exists");
        var chain = Guid.NewGuid();
        store.Db.RunInTransaction(() =>
        {
            store.Db.Insert(new Organization
            {
                Id = chain, Name = info.Name.Trim(), Email = info.Email.Trim(), Phone = info.Phone.Trim(), OrganizationTypeId = info.OrganizationTypeId,
                OrganizationType = type?.Key ?? info.OrganizationType, Culture = culture, ReferralJson = JsonConvert.SerializeObject(info.ReferralInfo),
                Created = DateTime.UtcNow
            });
            var roles = catalog.Roles.Select(t => store.Add("Roles", chain, new { Name = t.In(culture) })).ToList();
            store.Add("InspectObjects", chain, new { Name = info.Name.Trim() });
            var admin = store.Add("Employees", chain, new
            {
                Name = catalog.Administrator.In(culture), IsInspector = true, IsAdminInInspector = true, DenyAttachPhotoFromGallery = false,
                RoleId = roles.Count > 0 ? roles[0] : (Guid?)null
            });
            var salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
            store.Db.Insert(new Account { EmployeeId = admin, Login = login, ChainId = chain, Salt = salt, Hash = Http.Hash(info.Password, salt) });
            foreach (var t in catalog.Templates.Where(t => type != null && t.OrganizationType == type.Key))
                catalog.CopyTemplate(store, chain, t, culture);
        });
    }
    info.Password = null;
    return Http.Answer(info);
});

app.MapGet("/common/get_supported_organization_types", (HttpRequest r) =>
{
    var culture = Catalog.Culture(r.Query["culture_type"]);
    return Http.Answer(catalog.OrganizationTypes.Select(t => new OrganizationTypeDto { Id = t.Id, Name = t.Name.In(culture) }).ToArray());
});

app.MapPost("/InspectorAPI/Login", async (HttpRequest r) =>
{
    var request = await Http.Body<LoginRequest>(r);
    var login = request?.Login?.Trim().ToLowerInvariant();
    lock (store.Lock)
    {
        var account = login == null ? null : store.Db.Find<Account>(a => a.Login == login);
        if (account == null || request.Pass == null || Http.Hash(request.Pass, account.Salt) != account.Hash
            || !store.IsActiveEmployee(account.ChainId, account.EmployeeId))
            return Http.Answer(new LoginResponce { Success = true, IsAuthorized = false });
        return Http.Answer(new LoginResponce
        {
            Success = true, IsAuthorized = true, EmployeeId = account.EmployeeId, ChainId = account.ChainId,
            OrganizationEmail = store.Organization(account.ChainId)?.Email
        });
    }
});

app.MapPost("/InspectorAPI/Sync", async (HttpRequest r) =>
{
    var request = await Http.Body<JObject>(r);
    return request == null ? Http.Error(400, ErrorCode.IncorrectInputData, "Empty request") : Http.Answer(Sync.Run(store, request));
});

app.MapGet("/InspectorAPI/GetAllSharedAuditTemplates", (HttpRequest r) =>
{
    var culture = Catalog.Culture(r.Query["cultureType"]);
    return Http.Answer(new AllSharedAuditTemplatesResponce
    {
        Success = true,
        SharedAudits = catalog.Templates.Select(t => new SharedAuditTemplateDto
        {
            Id = t.Id, Name = t.Name.In(culture), Description = t.Description?.In(culture), OrganizationType = t.OrganizationType
        }).ToArray(),
        OrganizationTypeTemplates = catalog.OrganizationTypes.Select(t => new OrganizationTypeTemplateDto
        {
            OrganizationType = t.Key, OrganizationTypeName = t.Name.In(culture), ImageData = t.Image
        }).ToArray()
    });
});

app.MapPost("/InspectorAPI/AuditTemplateSelected", async (HttpRequest r) =>
{
    var request = await Http.Body<AuditTemplateSelectedRequest>(r);
    var template = catalog.Templates.FirstOrDefault(t => t.Id == request?.AuditId);
    lock (store.Lock)
    {
        var organization = store.Organization(request?.ChainId);
        if (organization == null || template == null)
            return Http.Answer(new ServerResponse { Error = organization == null ? "Unknown organization" : "Unknown shared template" });
        store.Db.RunInTransaction(() => catalog.CopyTemplate(store, organization.Id, template, organization.Culture));
        return Http.Answer(new ServerResponse { Success = true });
    }
});

app.MapGet("/InspectorAPI/CheckShowModalWindowWithDownloadNewAppForAndroid", (HttpRequest r) =>
{
    var culture = Catalog.Culture(r.Query["cultureType"]);
    return Http.Answer(string.IsNullOrWhiteSpace(newAppUrl)
        ? new CheckShowModalWindowWithDownloadNewAppForAndroidResponse()
        : new CheckShowModalWindowWithDownloadNewAppForAndroidResponse
        {
            ShowModalWindow = true, ModalBodyText = catalog.NewAppBody.In(culture), ModalButtonText = catalog.NewAppButton.In(culture),
            DownloadAppUrl = newAppUrl
        });
});

app.MapGet("/InspectorAPI/SubscribeDeviceToPush", (HttpRequest r) =>
{
    string deviceId = r.Query["deviceId"];
    Guid.TryParse(r.Query["employeeId"], out var employeeId);
    lock (store.Lock)
    {
        var employee = store.Find("Employees", employeeId);
        if (string.IsNullOrWhiteSpace(deviceId) || employee == null || employee.Deleted)
            return Http.Error(404, ErrorCode.IncorrectInputData, "Unknown employee or no device id");
        store.Db.InsertOrReplace(new PushSubscription
        {
            DeviceId = deviceId, EmployeeId = employeeId, ChainId = employee.ChainId, Culture = Catalog.Culture(r.Query["cultureType"]),
            Subscribed = DateTime.UtcNow
        });
        return Results.Ok();
    }
});

app.MapGet("/PdfReports/SendAuditReport", (HttpRequest r) =>
{
    Guid.TryParse(r.Query["auditId"], out var auditId);
    var emails = ((string)r.Query["email"] ?? "").Split(';', ',').Select(e => e.Trim()).Where(e => e.Length > 0).ToList();
    lock (store.Lock)
    {
        var audit = store.Find("ProcessedAudits", auditId);
        if (audit == null || audit.Deleted) return Http.Error(404, ErrorCode.IncorrectInputData, "Unknown audit");
        if (emails.Count == 0) return Http.Error(400, ErrorCode.DtoValidationError, "No e-mail");
        foreach (var email in emails)
            store.Db.Insert(new ReportEmailRequest { ChainId = audit.ChainId, AuditId = auditId, Email = email, Source = "e-mail request", Requested = DateTime.UtcNow });
        return Results.Ok();
    }
});

app.MapGet("/PdfReports/{reportName}/{id:guid}", (string reportName, Guid id) =>
{
    var html = reportName == "AuditPdfReport" ? Report.Build(store, catalog, id) : null;
    return html == null ? Results.NotFound() : Results.Content(html, "text/html; charset=utf-8");
});

app.MapPost("/Images/upload_image", async (HttpRequest r) =>
{
    var request = await Http.Body<UploadImageRequest>(r);
    byte[] data = null;
    try { data = Convert.FromBase64String(request?.ImageData ?? ""); } catch (FormatException) { }
    lock (store.Lock)
    {
        var chain = store.Organization(request?.RestarauntChainId)?.Id;
        var existing = request == null ? null : store.Find("ImageInfos", request.Id);
        var problem = chain == null ? "Unknown organization" : request.Id == Guid.Empty ? "No image id"
            : data == null || data.Length == 0 ? "No image data" : existing != null && existing.ChainId != chain ? "Image of another organization" : null;
        if (problem != null) return Http.Answer(new UploadImageResponse { Error = problem });
        var url = $"{r.Scheme}://{r.Host}/Images/{request.Id:N}";
        store.Db.RunInTransaction(() =>
        {
            store.Db.InsertOrReplace(new ImageBlob { Id = request.Id, ChainId = chain.Value, Data = data });
            store.Put("ImageInfos", chain.Value, JObject.FromObject(new { request.Id, Deleted = false, Url = url, request.TaskId, request.EmployeeId, request.DateTime }));
        });
        return Http.Answer(new UploadImageResponse { Success = true, Url = url });
    }
});

app.MapPost("/Images/delete_image", async (HttpRequest r) =>
{
    var request = await Http.Body<DeleteImageRequest>(r);
    lock (store.Lock)
    {
        var row = request == null ? null : store.Find("ImageInfos", request.ImageId);
        if (row == null || row.ChainId != request.RestarauntChainId) return Http.Answer(new ServerResponse { Error = "Unknown image" });
        store.Db.RunInTransaction(() =>
        {
            if (!row.Deleted)
            {
                var info = Store.Parse(row.Json);
                info["Deleted"] = true;
                store.Put("ImageInfos", row.ChainId, info);
            }
            store.Db.Delete<ImageBlob>(row.Id);
        });
        return Http.Answer(new ServerResponse { Success = true });
    }
});

app.MapGet("/Images/{id:guid}", (Guid id) =>
{
    ImageBlob blob;
    lock (store.Lock) blob = store.Db.Find<ImageBlob>(id);
    if (blob == null) return Results.NotFound();
    var type = blob.Data.Length > 3 && blob.Data[0] == 0xFF && blob.Data[1] == 0xD8 ? "image/jpeg"
        : blob.Data.Length > 3 && blob.Data[0] == 0x89 && blob.Data[1] == (byte)'P' ? "image/png" : "application/octet-stream";
    return Results.File(blob.Data, type);
});

app.Run();

namespace InspectorServer
{
    /// <summary>JSON in and out the way RestService writes and reads it (Newtonsoft, gzip when asked).</summary>
    public static class Http
    {
        public static async Task<T> Body<T>(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body, Encoding.UTF8);
            var text = await reader.ReadToEndAsync();
            return typeof(T) == typeof(JObject) ? (T)(object)Store.Parse(text) : JsonConvert.DeserializeObject<T>(text);
        }

        public static IResult Answer(object body, int status = 200) => new JsonAnswer(body, status);

        public static IResult Error(int status, ErrorCode code, string message) => new JsonAnswer(new ErrorDto { ErrorCode = code, Message = message }, status);

        public static string Hash(string password, string salt) =>
            Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(salt), 20000, HashAlgorithmName.SHA256, 32));

        private sealed class JsonAnswer : IResult
        {
            private readonly object body;
            private readonly int status;

            public JsonAnswer(object body, int status)
            {
                this.body = body;
                this.status = status;
            }

            public async Task ExecuteAsync(HttpContext context)
            {
                var bytes = Encoding.UTF8.GetBytes(body is JToken token ? token.ToString(Formatting.None) : JsonConvert.SerializeObject(body));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                if (context.Request.Headers.AcceptEncoding.ToString().Contains("gzip", StringComparison.OrdinalIgnoreCase))
                {
                    using var packed = new MemoryStream();
                    using (var gzip = new GZipStream(packed, CompressionLevel.Fastest, true)) gzip.Write(bytes);
                    bytes = packed.ToArray();
                    context.Response.Headers.ContentEncoding = "gzip";
                }
                context.Response.ContentLength = bytes.Length;
                await context.Response.Body.WriteAsync(bytes);
            }
        }
    }
}
