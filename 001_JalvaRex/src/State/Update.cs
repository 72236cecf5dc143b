/*
 * Coalesces settings-change notifications and keeps an undo/redo history of preview image
 * settings. SendSettingsUpdated queues a request and starts a background worker only if none is
 * running. The worker raises DetectionNeeded on its own thread and posts SettingsUpdated to the
 * GUI context captured at construction. History entries are snapshots of settings.Preview.Image;
 * undo, redo and index events arriving from Events restore them.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.CustomEventArgs;
using JalvaRex.DataTypes.Enums;
using JalvaRex.Helpers;
using JalvaRex.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace JalvaRex.State
{
	public class Update
	{
		private readonly AllSettings settings;

		private readonly SynchronizationContext guiContext;

		/// <summary>
		/// inUpdate is true while a worker runs, and queueUpdate records a request the worker has
		/// not yet served. Both change only under updateLock.
		/// </summary>
		private bool inUpdate;

		private bool queueUpdate;

		private List<HistoryEntry> previewHistory = new List<HistoryEntry>();

		public int PreviewIndex { get; private set; } = -1;

		private readonly object updateLock = new object();

		public event EventHandler DetectionNeeded;

		public event EventHandler SettingsUpdated;

		public ReadOnlyCollection<HistoryEntry> GetPreviewHistory()
		{
			return new ReadOnlyCollection<HistoryEntry>(previewHistory.ToList());
		}

		public Update(AllSettings settings, Events events)
		{
			if (settings is null)
			{
				Log.WriteLine(Log.Level.Error, "settings == null");
				return;
			}

			if (events is null)
			{
				Log.WriteLine(Log.Level.Error, "events == null");
				return;
			}

			this.settings = settings;

			events.HistoryEvent += OnHistoryEvent;

			guiContext = SynchronizationContext.Current;
		}

		/// <summary>
		/// GUI dispatcher that can be disabled.
		/// </summary>
		public Dispatcher Dispatcher { get; set; }

		public void SendSettingsUpdated(UpdateType updateType, string id = "", string newValue = "")
		{
			// Without a dispatcher nothing happens, not even the history entry.
			if (Dispatcher is null) return;

			if (updateType == UpdateType.CurrentImage) AddHistory(id, newValue);

			lock (updateLock)
			{
				queueUpdate = true;

				// A running worker picks up the flag on its next pass, so no second worker starts.
				// For example, three calls during one pass trigger only one more pass.
				if (inUpdate) return;

				inUpdate = true;
			}

			Task.Run(UpdateWorker);
		}

		public async Task WaitForUpdateWorkerDone()
		{
			while (true)
			{
				lock (updateLock)
				{
					if (!inUpdate) break;
				}

				await Task.Delay(TimeSpan.FromSeconds(.1)).ConfigureAwait(true);
			}
		}

		private void UpdateWorker()
		{
			while (true)
			{
				lock (updateLock)
				{
					if (!queueUpdate)
					{
						// Senders test inUpdate under the same lock that clears it here. A request
						// therefore either sees a running worker or starts a new one.
						inUpdate = false;
						break;
					}

					queueUpdate = false;
				}
				
				DetectionNeeded?.Invoke(this, null);

				// Post returns at once, so the loop does not wait for the handler. Dispatcher
				// processing stays disabled while the handler runs.
				guiContext.Post(o =>
				{
					using var processingDisabled = Dispatcher.DisableProcessing();
					SettingsUpdated?.Invoke(this, null);
				}, null);
			}
		}

		private void AddHistory(string id, string newValue)
		{
			if (string.IsNullOrEmpty(id)) return;

			// Undo later changes
			int i = PreviewIndex + 1;
			// Entries after the current one are dropped, which discards redo. If the current entry
			// has the same ID, the new snapshot replaces it, so repeated edits of one control form
			// a single step. For example, at index 2 with ID "x", id "x" keeps entries 0–1 and
			// writes index 2, while id "y" keeps 0–2 and writes index 3.
			var prev = previewHistory[PreviewIndex];
			if (prev.ID == id) i--;
			previewHistory = previewHistory.Take(i).ToList();

			previewHistory.Add(new HistoryEntry
			{
				Settings = (ImageSettings)settings.Preview.Image.Clone(),
				ID = id,
				Value = newValue
			});
			PreviewIndex = i;
		}

		public void Reset()
		{
			settings.Preview = (TaskSettings)settings.Reset.Clone();

			previewHistory.Clear();
			previewHistory.Add(new HistoryEntry
			{
				Settings = (ImageSettings)settings.Preview.Image.Clone(),
				ID = "",
				Value = ""
			});
			PreviewIndex = 0;

			SendSettingsUpdated(UpdateType.History, "", "");
		}

		public bool HasUndo => PreviewIndex > 0;

		public bool HasRedo => PreviewIndex >= 0 && PreviewIndex < previewHistory.Count - 1;

		private void OnHistoryEvent(object sender, HistoryEventArgs args)
		{
			switch (args.EventType)
			{
				case HistoryEventType.Undo:
					Undo();
					break;

				case HistoryEventType.Redo:
					Redo();
					break;

				case HistoryEventType.Index:
					SelectIndex(args.Index);
					break;

				default:
					Log.WriteLine(Log.Level.Error, string.Format("Unknown event type: {0}", args.EventType));
					break;
			}

			// Sent even when the step changed nothing, using the History type so no entry is
			// added.
			SendSettingsUpdated(UpdateType.History, "", "");
		}

		private void Undo()
		{
			if (!HasUndo) return;
			PreviewIndex--;
			// Restoring a clone keeps the stored snapshot unchanged by later edits to
			// Preview.Image.
			settings.Preview.Image = (ImageSettings)previewHistory[PreviewIndex].Settings.Clone();
		}

		private void Redo()
		{
			if (!HasRedo) return;
			PreviewIndex++;
			settings.Preview.Image = (ImageSettings)previewHistory[PreviewIndex].Settings.Clone();
		}

		private void SelectIndex(int index)
		{
			if (index < 0 || index >= previewHistory.Count) return;
			PreviewIndex = index;
			settings.Preview.Image = (ImageSettings)previewHistory[PreviewIndex].Settings.Clone();
		}
	}
}
