/*
 * Registers a shop organization on a fresh device and runs one audit of its template through both
 * checklists, then checks the printed report, the answers kept on returning to the audit, the
 * stored e-mail requests and the server's report page. Both tests append the same Process lines
 * after AuditScreens.Register. Picture must run before Run, so that the "photo" line names a file
 * that already exists. The assertions cut screens out of the output by the typed lines that led to
 * them, so they depend on the order of the typed lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Inspector.Tests.Droid;
using Inspector.Tests.Server;
using SQLite;
using Xunit;

namespace Inspector.Tests.Jobs
{
	/// <summary>
	/// Jobs 8 and 9: the shop type's template "Sales floor" (Shelves: a check needing a photo and "Price tags";
	/// Checkouts: "Queue" and a mark out of 5) is started, processed and reported.
	/// </summary>
	public class AuditProcessingTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public AuditProcessingTests(ServerFixture server)
		{
			this.server = server;
		}

		/// <summary>Starts the template and answers both checklists: yes with a photo, no, a note, yes, a mark of 4.</summary>
		static string[] Process(string picture) => new[]
		{
			"menu shopping",
			"do Audits[0].StartAuditCommand",
			"do StartAuditCommand",
			"photo " + picture,
			"do Rows[0].YesCommand",
			"choose 0",
			"do Rows[1].NoCommand",
			"set VerifiableSelectorModel AvailableEmployesSelectorModels[1]",
			"click btnNextCheckList",
			"do Rows[0].YesCommand",
			"do Rows[0].ShowNoteCommand",
			"set Note Long queue at noon",
			"back",
			"set Rows[1].Mark 4",
			"wait",
			"click btnNextCheckList",
		};

		static string Picture(Device device)
		{
			var path = Path.Combine(device.Home, "shelf.jpg");
			// A small fixed byte array serves as the photo; it sits in the device folder, so
			// Device.Dispose deletes it with the rest.
			File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 0x10, 0x4A, 0x46, 0x49, 0x46, 0, 0xFF, 0xD9 });
			return path;
		}

		[Fact]
		public void AProcessedAuditShowsItsResultsPerChecklist()
		{
			using var device = new Device(server);
			// The trailing back and btnPreviousCheckList leave the report for the Checkouts list
			// and then step back to Shelves.
			var text = device.Run(AuditScreens.Register("processing@demo.example").Concat(Process(Picture(device)))
				.Concat(new[] { "back", "click btnPreviousCheckList" }).ToArray());

			// IndexOf finds the first report screen; if none was printed it returns -1 and
			// Substring throws, which fails the test.
			var report = text.Substring(text.IndexOf("== AuditResultReportView"));
			Assert.Contains("[0] CheckListName=\"Shelves\", PercentComplete=50", report);
			Assert.Contains("[1] CheckListName=\"Checkouts\", PercentComplete=90", report);
			Assert.Contains("TotalPercentComplete: 70", report);
			// Back in the audit, the answers, the note and the photo are kept on their rows.
			var checkouts = AuditScreens.Last(text.Substring(0, text.LastIndexOf("\n> click btnPreviousCheckList")));
			Assert.Matches(@"\[0\] [^\n]*TaskCheckResultType=Yes[^\n]*ContainsNote=True", checkouts);
			Assert.Matches(@"\[1\] [^\n]*Mark=4, AllowedMaxValue=5", checkouts);
			// Last of the whole output is the screen after btnPreviousCheckList, the Shelves list.
			var shelves = AuditScreens.Last(text);
			Assert.Matches(@"\[0\] [^\n]*TaskCheckResultType=Yes[^\n]*ContainsPhoto=True[^\n]*PhotoPreviewModels\(1 items\)", shelves);
			Assert.Matches(@"\[1\] [^\n]*TaskCheckResultType=No", shelves);
		}

		[Fact]
		public async Task TheReportIsSentByEMailAndShownFromTheServer()
		{
			using var device = new Device(server);
			// Both addresses are typed on one line, separated by a semicolon; the second
			// ExportAuditCommand opens the preview, whose screen prints the ReportUrl read below.
			var text = device.Run(AuditScreens.Register("report@demo.example").Concat(Process(Picture(device))).Concat(new[]
			{
				"set Comment All fine",
				"do ExportAuditCommand",
				"press Send audit report by email",
				"type boss+audits@demo.example; owner@demo.example",
				"press Send",
				"press OK",
				"do ExportAuditCommand",
				"press Audit report preview",
			}).ToArray());

			Assert.Contains("The report was successfully sent to boss+audits@demo.example; owner@demo.example", text);
			// The audit id is the 36-character GUID at the end of ReportUrl; an empty group value
			// means no such URL was printed.
			var auditId = Regex.Match(text, @"ReportUrl: ""[^""]*/PdfReports/AuditPdfReport/([0-9a-f-]{36})""").Groups[1].Value;
			Assert.NotEmpty(auditId);
			using (var db = new SQLiteConnection(server.DataBasePath))
			{
				// Each address is stored as its own ReportEmailRequest row; sorting before the
				// comparison makes the check independent of row order.
				var emails = db.Query<Recorded>("select Email from ReportEmailRequest where AuditId = ?", Guid.Parse(auditId)).Select(r => r.Email);
				Assert.Equal(new[] { "boss+audits@demo.example", "owner@demo.example" }, emails.OrderBy(e => e));
			}

			// The page is fetched directly from the server and must contain the comment, the note
			// typed in the audit and an image tag.
			using var http = new HttpClient();
			var page = await http.GetStringAsync(server.BaseUrl + "/PdfReports/AuditPdfReport/" + auditId);
			Assert.Contains("All fine", page);
			Assert.Contains("Long queue at noon", page);
			Assert.Contains("<img", page);
		}

		/// <summary>
		/// SQLite-net's Query fills Email from the column of the same name.
		/// </summary>
		sealed class Recorded
		{
			public string Email { get; set; }
		}
	}
}
