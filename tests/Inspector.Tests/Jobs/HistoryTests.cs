using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Inspector.Tests.Droid;
using Inspector.Tests.Server;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

namespace Inspector.Tests.Jobs
{
	/// <summary>Job 10: finished audits appear in the history, grouped by day, and the period filter narrows them.</summary>
	public class HistoryTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public HistoryTests(ServerFixture server)
		{
			this.server = server;
		}

		/// <summary>Runs the shop template "Sales floor" to the end and completes it (the check needing a photo is skipped).</summary>
		static readonly string[] Audit =
		{
			"menu shopping", "do Audits[0].StartAuditCommand", "do StartAuditCommand", "do Rows[0].SkipCommand", "do Rows[1].YesCommand",
			"set VerifiableSelectorModel AvailableEmployesSelectorModels[1]", "click btnNextCheckList", "do Rows[0].NoCommand", "wait", "click btnNextCheckList",
			"do CompleteAuditCommand",
		};

		sealed class Row
		{
			public string Key { get; set; }
			public string Json { get; set; }
		}

		[Fact]
		public void TheFilterNarrowsTheFinishedAuditsGroupedByDay()
		{
			using var device = new Device(server);
			var first = device.Run(AuditScreens.Register("history@demo.example").Concat(Audit).Concat(Audit).Concat(new[] { "menu history" }).ToArray());
			var ids = Regex.Matches(AuditScreens.Last(first), @"ProcessedAuditId=([0-9a-f-]{36})").Select(m => m.Groups[1].Value).ToList();
			Assert.Equal(2, ids.Distinct().Count());

			// The older audit is made to have started ten days ago, as if done then: the server's copy moves back
			// and gets a new revision, as any server-side change would.
			var tenDaysAgo = DateTime.Now.AddDays(-10);
			using (var db = new SQLiteConnection(server.DataBasePath))
			{
				var row = db.Query<Row>("select Key, Json from EntityRow where Key = ?", "ProcessedAudits/" + ids[1]).Single();
				var audit = JObject.Parse(row.Json);
				audit["StartTime"] = tenDaysAgo.ToString("yyyy-MM-ddTHH:mm:ss");
				db.Execute("update EntityRow set Json = ?, Revision = (select max(Revision) from EntityRow) + 1 where Key = ?", audit.ToString(), row.Key);
			}

			var text = device.Run("menu history", "do ChangeGroupingStateCommand", "do ChangeGroupingStateCommand",
				"do ShowSelectFilterDialogCommand", "choose 6", "do ShowSelectFilterDialogCommand", "choose 0");
			var today = AuditScreens.Last(text);
			var year = AuditScreens.Last(text.Substring(0, text.LastIndexOf("\n> do ShowSelectFilterDialogCommand")));

			var day = new Regex(@"(?m)^      \[\d+\] GroupCompletePercent=[\d.]+, Text=""([^""]+)""");
			var audits = new Regex(@"ProcessedAuditId=([0-9a-f-]{36})");
			Assert.Equal(new[] { DateTime.Today.ToString("M/d/yyyy", CultureInfo.InvariantCulture), tenDaysAgo.ToString("M/d/yyyy", CultureInfo.InvariantCulture) }, day.Matches(year).Select(m => m.Groups[1].Value));
			Assert.Equal(ids, audits.Matches(year).Select(m => m.Groups[1].Value));
			Assert.Equal(new[] { DateTime.Today.ToString("M/d/yyyy", CultureInfo.InvariantCulture) }, day.Matches(today).Select(m => m.Groups[1].Value));
			Assert.Equal(new[] { ids[0] }, audits.Matches(today).Select(m => m.Groups[1].Value));
		}
	}
}
