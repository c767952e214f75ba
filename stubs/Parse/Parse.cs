// Stand-in for the Parse SDK (cloud object store), written from how ParseController calls it. The
// server is replaced by a local store: one JSON file per class, <className>.json, in the folder of
// env PARSE_STORE, else "parse" beside Application.persistentDataPath; each record keeps objectId,
// createdAt and updatedAt with its fields. The tasks come back already completed; a store that can't be read
// gives a faulted task, as a failed request does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParseException : Exception
	{
		/// <summary>
		/// Only these two codes exist in this stub, while Parse's ErrorCode defines many more.
		/// </summary>
		public enum ErrorCode { OtherCause = -1, ObjectNotFound = 101 }

		public ErrorCode Code { get; private set; }

		public ParseException(ErrorCode code, string message) : base(message) { Code = code; }
	}

	public class ParseObject
	{
		static readonly object storeLock = new object();

		readonly string className;
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public string ObjectId { get; private set; }
		public DateTime? CreatedAt { get; private set; }
		public DateTime? UpdatedAt { get; private set; }

		public ParseObject(string className) { this.className = className; }

		public object this[string key]
		{
			get { return fields[key]; }
			set { fields[key] = value; }
		}

		/// <summary>Values read back from the store are JSON; they convert to T as they do on the wire.</summary>
		public T Get<T>(string key)
		{
			object value = fields[key];
			if (value is T t) return t;
			return JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToElement(value));
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		public Task SaveAsync()
		{
			try
			{
				lock (storeLock)
				{
					List<ParseObject> all = Load(className);
					DateTime now = DateTime.UtcNow;
					if (ObjectId == null)
					{
						ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
						CreatedAt = now;
					}
					UpdatedAt = now;
					all.RemoveAll(o => o.ObjectId == ObjectId);
					all.Add(this);
					Write(className, all);
				}
				Debug.Log("Parse: saved " + className + " " + ObjectId);
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(new ParseException(ParseException.ErrorCode.OtherCause, e.Message));
			}
		}

		/// <summary>
		/// Unlike SaveAsync here, a store that can't be read or written throws at the call instead
		/// of giving a faulted task, as Parse would.
		/// </summary>
		public Task DeleteAsync()
		{
			lock (storeLock)
			{
				List<ParseObject> all = Load(className);
				all.RemoveAll(o => o.ObjectId == ObjectId);
				Write(className, all);
			}
			Debug.Log("Parse: deleted " + className + " " + ObjectId);
			return Task.CompletedTask;
		}

		static string Folder()
		{
			string dir = Environment.GetEnvironmentVariable("PARSE_STORE");
			if (string.IsNullOrEmpty(dir))
				dir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Application.persistentDataPath).TrimEnd('/', '\\')), "parse");
			return dir;
		}

		internal static List<ParseObject> Load(string className)
		{
			List<ParseObject> list = new List<ParseObject>();
			lock (storeLock)
			{
				string file = Path.Combine(Folder(), className + ".json");
				if (!File.Exists(file)) return list;
				foreach (Dictionary<string, JsonElement> record in JsonSerializer.Deserialize<List<Dictionary<string, JsonElement>>>(File.ReadAllText(file)))
				{
					ParseObject o = new ParseObject(className);
					foreach (KeyValuePair<string, JsonElement> kv in record)
					{
						if (kv.Key == "objectId") o.ObjectId = kv.Value.GetString();
						else if (kv.Key == "createdAt") o.CreatedAt = kv.Value.GetDateTime();
						else if (kv.Key == "updatedAt") o.UpdatedAt = kv.Value.GetDateTime();
						else o.fields[kv.Key] = kv.Value;
					}
					list.Add(o);
				}
			}
			return list;
		}

		static void Write(string className, List<ParseObject> all)
		{
			List<Dictionary<string, object>> records = new List<Dictionary<string, object>>();
			foreach (ParseObject o in all)
			{
				Dictionary<string, object> record = new Dictionary<string, object>(o.fields);
				record["objectId"] = o.ObjectId;
				record["createdAt"] = o.CreatedAt;
				record["updatedAt"] = o.UpdatedAt;
				records.Add(record);
			}
			Directory.CreateDirectory(Folder());
			File.WriteAllText(Path.Combine(Folder(), className + ".json"), JsonSerializer.Serialize(records));
		}

		// For ordering: the dates by time, other fields by their JSON text.
		internal IComparable SortKey(string key)
		{
			if (key == "updatedAt") return UpdatedAt;
			if (key == "createdAt") return CreatedAt;
			// Numbers compare as JSON text here, so 9 ranks above 10 in a descending sort, unlike
			// Parse, which orders numbers by value.
			return fields.ContainsKey(key) ? JsonSerializer.Serialize(fields[key]) : "";
		}

		internal bool Matches(string key, object value)
		{
			return fields.ContainsKey(key) && JsonSerializer.Serialize(fields[key]) == JsonSerializer.Serialize(value);
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<KeyValuePair<string, object>> where = new List<KeyValuePair<string, object>>();
		string orderKey;

		public ParseQuery(string className) { this.className = className; }

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			ParseQuery<T> q = Copy();
			q.where.Add(new KeyValuePair<string, object>(key, value));
			return q;
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			ParseQuery<T> q = Copy();
			q.orderKey = key;
			return q;
		}

		public Task<T> FirstAsync()
		{
			Task<T> first = FirstOrDefaultAsync();
			if (!first.IsFaulted && first.Result == null)
				return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results found for query"));
			return first;
		}

		public Task<T> FirstOrDefaultAsync()
		{
			try { return Task.FromResult(Find()); }
			catch (Exception e) { return Task.FromException<T>(new ParseException(ParseException.ErrorCode.OtherCause, e.Message)); }
		}

		ParseQuery<T> Copy()
		{
			ParseQuery<T> q = new ParseQuery<T>(className);
			q.where.AddRange(where);
			q.orderKey = orderKey;
			return q;
		}

		T Find()
		{
			IEnumerable<ParseObject> found = ParseObject.Load(className).Where(o => where.All(w => o.Matches(w.Key, w.Value)));
			if (orderKey != null) found = found.OrderByDescending(o => o.SortKey(orderKey));
			return (T)found.FirstOrDefault();
		}
	}
}
