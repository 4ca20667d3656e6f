/*
 * Checks the converters between server DTOs and stored entities by reflection, and that rows taken
 * from the server don't look like local changes. Downloads and Uploads feed two theories with a
 * type and an untyped converter; AssertCopied fills every writable property of a new instance with
 * sample values, converts it and compares each property found on the target by name or through
 * Renamed. Revision, CheckResult and, for execution tasks, Deleted are left out of the comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Inspector.Core.Converters;
using Inspector.Core.Entities;
using Entity = global::Common.EntitiesInfrastructure.Entities.Entity;
using Inspector.Core.WebDto.EntityDto;
using Xunit;

namespace Inspector.Tests.Core
{
	public class ConverterTests
	{
		/// <summary>Each type the server sends, with its converter to the stored entity.</summary>
		public static IEnumerable<object[]> Downloads()
		{
			// Each row is a DTO type and its converter, built by Download so the theory gets one
			// parameter signature.
			yield return Download<AuditTemplateDto>(DtoToEntityConverter.ConvertAuditTemplate);
			yield return Download<AuditToRoleBindingDto>(DtoToEntityConverter.ConvertAuditAvailableForRoleBinding);
			yield return Download<CheckListTemplateDto>(DtoToEntityConverter.ConvertCheckListTemplate);
			yield return Download<TaskTemplateDto>(DtoToEntityConverter.ConvertTaskTemplate);
			yield return Download<EmployeeDto>(DtoToEntityConverter.ConvertEmployee);
			yield return Download<EmployeeToInspectObjectBindingDto>(DtoToEntityConverter.ConvertEmployeeToInspectObjectBinding);
			yield return Download<InspectObjectDto>(DtoToEntityConverter.ConvertInspectObject);
			yield return Download<ProcessedAuditDto>(DtoToEntityConverter.ConvertProcessedAudit);
			yield return Download<ProcessedCheckListDto>(DtoToEntityConverter.ConvertProcessedCheckList);
			yield return Download<ProcessedTaskDto>(DtoToEntityConverter.ConvertProcessedTask);
			yield return Download<ImageInfoDto>(DtoToEntityConverter.ConvertImageInfo);
			yield return Download<RoleDto>(DtoToEntityConverter.ConvertRole);
			yield return Download<ExecutionTaskDto>(DtoToEntityConverter.ConvertExecutionTask);
			yield return Download<ScheduledTaskDto>(DtoToEntityConverter.ConvertScheduledTask);
			yield return Download<ScheduledTaskToEmployeeBindingDto>(DtoToEntityConverter.ConvertScheduledTaskToEmployeeBinding);
		}

		/// <summary>Each type the app changes and sends, with its converter to the server's form.
		/// Employees are left out: the app edits only their names and sends no more.</summary>
		public static IEnumerable<object[]> Uploads()
		{
			// Each row is an entity type and its converter toward the server's form.
			yield return Upload<AuditTemplate>(EntityToDtoConverter.ConvertAuditTemplate);
			yield return Upload<AuditToRoleBinding>(EntityToDtoConverter.ConvertAuditToRoleBinding);
			yield return Upload<CheckListTemplate>(EntityToDtoConverter.ConvertCheckListTemplate);
			yield return Upload<TaskTemplate>(EntityToDtoConverter.ConvertTaskTemplate);
			yield return Upload<EmployeeToInspectObjectBinding>(EntityToDtoConverter.ConvertEmployeeToInspectObjectBinding);
			yield return Upload<ProcessedAudit>(EntityToDtoConverter.ConvertProcessedAudit);
			yield return Upload<ProcessedCheckList>(EntityToDtoConverter.ConvertProcessedCheckList);
			yield return Upload<ProcessedTask>(EntityToDtoConverter.ConvertProcessedTask);
			yield return Upload<ExecutionTask>(EntityToDtoConverter.ConvertExecutionTask);
			yield return Upload<ScheduledTask>(EntityToDtoConverter.ConvertScheduledTask);
			yield return Upload<ScheduledTaskToEmployeeBinding>(EntityToDtoConverter.ConvertScheduledTaskToEmployeeBinding);
		}

		/// <summary>
		/// Wraps the typed converter as Func&lt;object, object&gt;; the cast inside throws if
		/// handed any other type.
		/// </summary>
		static object[] Download<TDto>(Func<TDto, object> convert) => new object[] { typeof(TDto), (Func<object, object>)(d => convert((TDto)d)) };

		static object[] Upload<TEntity>(Func<TEntity, object> convert) => new object[] { typeof(TEntity), (Func<object, object>)(e => convert((TEntity)e)) };

		[Theory]
		[MemberData(nameof(Downloads))]
		public void EveryFieldTheServerSendsIsStored(Type dtoType, Func<object, object> convert)
		{
			AssertCopied(dtoType, convert);
		}

		[Theory]
		[MemberData(nameof(Uploads))]
		public void EveryFieldTheAppChangesIsSent(Type entityType, Func<object, object> convert)
		{
			AssertCopied(entityType, convert);
		}

		/// <summary>Fills every field of the source, converts it, and compares each field the target has too.
		/// Revision stays on its own side (see below); execution tasks never carry Deleted.</summary>
		static void AssertCopied(Type sourceType, Func<object, object> convert)
		{
			// Needs a public parameterless constructor on each source type.
			var source = Activator.CreateInstance(sourceType);
			int seed = 1;
			// The seed rises per property, so Guid, string, int, double and DateTime properties
			// each get a different value and a field copied into the wrong target property fails
			// the comparison.
			foreach (var property in Writable(sourceType))
			{
				property.SetValue(source, SampleValue(property.PropertyType, seed++));
			}

			var target = convert(source);

			// Revision is skipped since the two sides keep their own revision numbers, as the test
			// on server rows below shows.
			foreach (var property in Writable(sourceType).Where(p => p.Name != nameof(Entity.Revision)))
			{
				// Looks for a target property of the same name first, then for its other-side name
				// in Renamed.
				var targetProperty = target.GetType().GetProperty(property.Name)
					?? (Renamed.TryGetValue(property.Name, out var name) ? target.GetType().GetProperty(name) : null);
				// Source fields the target doesn't have are skipped; the name prefix matches both
				// ExecutionTask and ExecutionTaskDto targets.
				if (targetProperty == null || (property.Name == nameof(Entity.Deleted) && target.GetType().Name.StartsWith(nameof(ExecutionTask))))
					continue;
				// The static Equals compares boxed values by value and treats two nulls as equal.
				Assert.True(Equals(property.GetValue(source), targetProperty.GetValue(target)), $"{sourceType.Name}.{property.Name} is lost");
			}
		}

		[Fact]
		public void RowsReceivedFromTheServerAreNotSentBackAsLocalChanges()
		{
			var store = new CoreStore();
			int lastSent = store.Entities.Revision;
			// A server row whose revision lies well above the store's current one.
			var fromServer = DtoToEntityConverter.ConvertProcessedTask(new ProcessedTaskDto { Id = Guid.NewGuid(), Name = "server", Revision = lastSent + 1000 });

			// Saved through the overload taking false; the test expects this row not to show up as
			// changed after lastSent despite its higher Revision.
			store.Entities.Save(new[] { fromServer }, false);
			var local = store.Save(new ProcessedTask { Name = "local" });

			// Only the locally saved task is expected among changes since lastSent.
			Assert.Equal(new[] { "local" }, store.Entities.GetAllByRevision<ProcessedTask>(lastSent).Select(t => t.Name));
		}

		/// <summary>The scheduled task's inspected object has another name on each side.</summary>
		static readonly Dictionary<string, string> Renamed = new Dictionary<string, string>
		{
			{ "InspectedObjectId", "SelectedInspectObjectId" },
			{ "SelectedInspectObjectId", "InspectedObjectId" }
		};

		/// <summary>
		/// Public instance properties with a public setter, indexers excluded.
		/// </summary>
		static IEnumerable<PropertyInfo> Writable(Type type) =>
			type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
				.Where(p => p.Name != "CheckResult"); // derived from CheckResultTypeString

		static object SampleValue(Type type, int seed)
		{
			// Nullable types take the sample of their underlying type, so int? gets an int.
			var underlying = Nullable.GetUnderlyingType(type) ?? type;
			// The seed goes into the first field and the rest stays zero, e.g. seed 3 gives
			// 00000003-0000-0000-0000-000000000000.
			if (underlying == typeof(Guid)) return new Guid(seed, 0, 0, new byte[8]);
			if (underlying == typeof(string)) return "text" + seed;
			if (underlying == typeof(int)) return seed;
			if (underlying == typeof(double)) return seed + 0.5;
			// Every bool gets true, so a bool the converter leaves at its default false fails the
			// comparison.
			if (underlying == typeof(bool)) return true;
			// 2 March 2026 plus seed hours, e.g. seed 4 gives 04:00 that day.
			if (underlying == typeof(DateTime)) return new DateTime(2026, 3, 2).AddHours(seed);
			// The last member is taken so that, in enums starting at zero with more than one
			// member, a dropped field reads as a different value.
			if (underlying.IsEnum) return Enum.GetValues(underlying).Cast<object>().Last();
			// Any other property type fails the test with its type name.
			throw new NotSupportedException(type.Name);
		}
	}
}
