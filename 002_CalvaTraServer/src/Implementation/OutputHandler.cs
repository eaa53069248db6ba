/*
 * Hands each user's output to polls. Output added while a poll waits completes that poll's task
 * directly; otherwise it waits in the user's queue for the next GetOutput or TryGetOutput. Each
 * user's queue and waiters are guarded by a lock on that user's UserOutput, and the map of users
 * by a lock on the dictionary. A poll whose timer or token fires is taken off the waiter list, so
 * later output is queued instead of going to a cancelled task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Server.Implementation.Output;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation {
	/// <summary>
	/// One queue of output per user; a poll waits for the next output, or ends cancelled when its
	/// timeout passes or its token is cancelled.
	/// </summary>
	[Export(typeof(IOutputHandler))]
	internal class OutputHandler: IOutputHandler {
		[Import]
		public IDatabase Database { get; set; }

		private readonly Dictionary<IUser, UserOutput> outputs = new Dictionary<IUser, UserOutput>();

		public void OutputCommand(IUser user, string name, object data = null) {
			Add(user, new OutputCommand(name, data));
		}

		public void OutputFields(IUser user, IEnumerable<TableField> fields) {
			// The fields go through a FieldBuffer, and each record it returns, built with
			// Database, is added as an output of its own.
			var buffer = new FieldBuffer();
			foreach (var field in fields)
				buffer.Add(field);
			foreach (var record in buffer.GetRecords(Database))
				Add(user, record);
		}

		public Task<IOutput> GetOutput(IUser user, int timeout, CancellationToken cancel) {
			var output = Get(user);
			TaskCompletionSource<IOutput> waiter;
			lock (output) {
				if (output.Queue.Count > 0)
					return Task.FromResult(output.Queue.Dequeue());
				if (cancel.IsCancellationRequested)
					return Task.FromCanceled<IOutput>(cancel);

				// TrySetResult is called inside Add while the output lock is held; running
				// continuations asynchronously keeps the poller's code from running under that
				// lock.
				waiter = new TaskCompletionSource<IOutput>(TaskCreationOptions.RunContinuationsAsynchronously);
				output.Waiters.AddLast(waiter);
			}

			var timer = CancellationTokenSource.CreateLinkedTokenSource(cancel);
			timer.CancelAfter(timeout);
			var registration = timer.Token.Register(() => {
				lock (output)
					output.Waiters.Remove(waiter);
				waiter.TrySetCanceled();
			});
			// Runs however the poll ends, by result or by cancel, and frees its timer and
			// registration.
			waiter.Task.ContinueWith(t => {
				registration.Dispose();
				timer.Dispose();
			}, TaskContinuationOptions.ExecuteSynchronously);

			return waiter.Task;
		}

		public IOutput TryGetOutput(IUser user) {
			var output = Get(user);
			lock (output)
				return output.Queue.Count > 0 ? output.Queue.Dequeue() : null;
		}

		private void Add(IUser user, IOutput item) {
			var output = Get(user);
			lock (output) {
				// A waiting poll takes the output at once; otherwise it is queued.
				while (output.Waiters.Count > 0) {
					var waiter = output.Waiters.First.Value;
					output.Waiters.RemoveFirst();
					// A waiter cancelled but not yet removed refuses the result, so the loop tries
					// the next one and the item is not lost.
					if (waiter.TrySetResult(item))
						return;
				}
				output.Queue.Enqueue(item);
			}
		}

		private UserOutput Get(IUser user) {
			lock (outputs) {
				if (!outputs.TryGetValue(user, out var output))
					outputs[user] = output = new UserOutput();
				return output;
			}
		}

		private class UserOutput {
			public readonly Queue<IOutput> Queue = new Queue<IOutput>();
			public readonly LinkedList<TaskCompletionSource<IOutput>> Waiters = new LinkedList<TaskCompletionSource<IOutput>>();
		}
	}
}
