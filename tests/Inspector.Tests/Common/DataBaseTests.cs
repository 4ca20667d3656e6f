/*
 * Exercises the DataBase base class through TestDataBase over a fresh temp SQLite file, then
 * EntityService's change notifications on top of it. Each DataBase test builds its own database;
 * where a second TestDataBase opens the same TempSQLite, it checks what survives a reopen or a
 * version change. EntityService tests first register an inline main-thread dispatcher in Mvx, then
 * build the service over a database with a fresh version Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.EntitiesInfrastructure;
using Common.Exceptions;
using Common.Services;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Xunit;

namespace Inspector.Tests.Common
{
	public class DataBaseTests
	{
		/// <summary>
		/// One Guid per test run; databases built with the same Guid count as the same app version,
		/// which the reopen test relies on.
		/// </summary>
		static readonly Guid Version1 = Guid.NewGuid();

		[Fact]
		public void SavedEntitiesComeBackWithRisingRevisions()
		{
			var db = new TestDataBase(new TempSQLite(), Version1);
			var first = new Note { Text = "a" };
			var second = new Note { Text = "b" };
			db.Save(first);
			db.Save(second);

			Assert.Equal("a", db.Get<Note>(first.Id).Text);
			// Each single Save is expected to take a new, higher revision, and the database's
			// Revision to track the latest one.
			Assert.True(second.Revision > first.Revision);
			Assert.Equal(second.Revision, db.Revision);
			Assert.Null(db.TryGet<Note>(Guid.NewGuid()));
			// An unknown Id gives null from TryGet but EntityNotFoundExceptions from Get.
			Assert.Throws<EntityNotFoundExceptions>(() => db.Get<Note>(Guid.NewGuid()));
		}

		[Fact]
		public void ABatchSharesOneRevisionAndAnEmptyBatchUsesNone()
		{
			var db = new TestDataBase(new TempSQLite(), Version1);
			db.Save(new List<Note> { new Note(), new Note() });
			int revision = db.Revision;
			// An empty batch is expected to leave Revision unchanged, and both notes of the first
			// batch to share its one revision.
			db.Save(new List<Note>());

			Assert.Equal(revision, db.Revision);
			Assert.All(db.GetAll<Note>(), n => Assert.Equal(revision, n.Revision));
		}

		[Fact]
		public void JsonSingletonIsOverwrittenAndFoundAfterReopening()
		{
			var sqLite = new TempSQLite();
			var db = new TestDataBase(sqLite, Version1);
			db.SaveAsSingleton(new Settings { Value = "one" });
			db.SaveAsSingleton(new Settings { Value = "two" });
			db.Save(new Note());
			int revision = db.Revision;

			// A second TestDataBase on the same file and version must see the earlier rows and
			// revision.
			var reopened = new TestDataBase(sqLite, Version1);
			Assert.Equal("two", reopened.GetSingleton<Settings>().Value);
			Assert.Equal(revision, reopened.Revision);
			// Two SaveAsSingleton calls for the same type must leave one row, holding the later
			// value.
			Assert.Single(reopened.GetAll<Settings>(s => s.Value == "two"));
		}

		[Fact]
		public void ANewAppVersionStartsFromAnEmptyDatabase()
		{
			var sqLite = new TempSQLite();
			new TestDataBase(sqLite, Version1).Save(new Note());

			// A different version Guid on the same file is expected to start from no rows.
			var upgraded = new TestDataBase(sqLite, Guid.NewGuid());
			Assert.Empty(upgraded.GetAll<Note>());
		}

		[Fact]
		public void DeleteRemovesTheRow()
		{
			var db = new TestDataBase(new TempSQLite(), Version1);
			var note = new Note();
			db.Save(note);
			db.Delete<Note>(note.Id);

			Assert.Empty(db.GetAll<Note>());
		}

		[Fact]
		public void NestedTransactionsRollBackTogether()
		{
			var db = new TestDataBase(new TempSQLite(), Version1);
			// The inner RunInTransaction is expected to join the outer one, so the throw undoes
			// both saves and the exception still reaches the caller.
			Assert.Throws<InvalidOperationException>(() => db.RunInTransaction(() =>
			{
				db.Save(new Note());
				db.RunInTransaction(() => db.Save(new Note()));
				throw new InvalidOperationException();
			}));

			Assert.Empty(db.GetAll<Note>());
		}
	}

	public class EntityServiceTests
	{
		/// <summary>
		/// Runs each action at once on the calling thread, so whatever is handed to the main-thread
		/// dispatcher has finished before the call that handed it returns.
		/// </summary>
		sealed class InlineDispatcher : IMvxMainThreadDispatcher
		{
			public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
			{
				action();
				return true;
			}
		}

		static EntityService CreateService()
		{
			Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new InlineDispatcher());
			return new EntityService(new TestDataBase(new TempSQLite(), Guid.NewGuid()));
		}

		[Fact]
		public void SubscribersHearOfSavedEntities()
		{
			var service = CreateService();
			var heard = new List<EntitiesChangedEventArgs<Note>>();
			var subscription = service.GetEntitiesObservable<Note>().Subscribe(new Observer<Note>(heard.Add));
			var note = new Note();
			service.Save(note);
			// Deleting by mark keeps the row and notifies with Deleted set; the save after Dispose
			// must not be heard, so two events are expected.
			service.MarkAsDeletedAndSave(note);
			subscription.Dispose();
			service.Save(new Note());

			Assert.Equal(2, heard.Count);
			Assert.True(heard[1].ChangedEntities.Single().Deleted);
			Assert.True(service.Get<Note>(note.Id).Deleted);
		}

		[Fact]
		public void AnObserverMayUnsubscribeWhileBeingNotifiedAndTheOthersStillHear()
		{
			var service = CreateService();
			var heard = new List<EntitiesChangedEventArgs<Note>>();
			IDisposable first = null;
			// The first observer disposes its own subscription from inside OnNext; first is
			// assigned before Save runs, and the second observer must still hear the save exactly
			// once.
			first = service.GetEntitiesObservable<Note>().Subscribe(new Observer<Note>(e => first.Dispose()));
			service.GetEntitiesObservable<Note>().Subscribe(new Observer<Note>(heard.Add));
			service.Save(new Note());

			Assert.Single(heard);
		}

		[Fact]
		public void GetAllByRevisionReturnsOnlyLaterChanges()
		{
			var service = CreateService();
			service.Save(new Note { Text = "old" });
			// GetAllByRevision(seen) is expected to return only rows saved with a revision above
			// seen.
			int seen = service.Revision;
			service.Save(new Note { Text = "new" });

			Assert.Equal("new", service.GetAllByRevision<Note>(seen).Single().Text);
		}

		/// <summary>
		/// Adapts a lambda to IObserver, ignoring completion and errors.
		/// </summary>
		sealed class Observer<T> : IObserver<EntitiesChangedEventArgs<T>> where T : global::Common.EntitiesInfrastructure.Entities.Entity
		{
			readonly Action<EntitiesChangedEventArgs<T>> onNext;
			public Observer(Action<EntitiesChangedEventArgs<T>> onNext) { this.onNext = onNext; }
			public void OnNext(EntitiesChangedEventArgs<T> value) => onNext(value);
			public void OnCompleted() { }
			public void OnError(Exception error) { }
		}
	}
}
