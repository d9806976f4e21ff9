// Stand-in for the Google Calendar v3 and People v1 services: a local store that the request
// classes of this library read and write. One JSON file per signed-in account (the UserId of the
// UserCredential handed in as the initializer's HttpClientInitializer), in the folder named by the
// environment variable AGENDASYNC_GOOGLE_STORE (default: <temp>/agendasync-google).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Newtonsoft.Json;
using CalendarData = Google.Apis.Calendar.v3.Data;
using PeopleData = Google.Apis.PeopleService.v1.Data;

namespace Google.Apis.Stubs
{
    /// <summary>Everything one account holds on the service.</summary>
    internal class AccountData
    {
        public List<CalendarData.CalendarListEntry> Calendars = new List<CalendarData.CalendarListEntry>();
        public Dictionary<string, List<CalendarData.Event>> Events = new Dictionary<string, List<CalendarData.Event>>();
        public Dictionary<string, List<CalendarData.AclRule>> Acl = new Dictionary<string, List<CalendarData.AclRule>>();
        public List<PeopleData.Person> People = new List<PeopleData.Person>();
        public List<PeopleData.ContactGroup> Groups = new List<PeopleData.ContactGroup>();
    }

    /// <summary>Base of the requests: Execute runs the work on the account's store.</summary>
    public abstract class StoreRequest<T>
    {
        internal LocalStore Store;
        internal abstract bool Writes { get; }
        internal abstract T Run(AccountData data);
        public T Execute() { return Store.Run(Run, Writes); }
    }

    internal class LocalStore
    {
        private static readonly object sync = new object();
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.Indented,
        };

        internal readonly string Account;

        /// <summary>
        /// The credential is read only for its UserId, which chooses the account's JSON file. The
        /// real services instead use the initializer's HttpClientInitializer to authorize every
        /// HTTP request. Here nothing checks or refreshes it, and an initializer without a
        /// UserCredential falls back to the shared account "default".
        /// </summary>
        internal LocalStore(BaseClientService.Initializer initializer)
        {
            var credential = initializer == null ? null : initializer.HttpClientInitializer as UserCredential;
            Account = credential == null || string.IsNullOrEmpty(credential.UserId) ? "default" : credential.UserId;
        }

        internal static string Root
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("AGENDASYNC_GOOGLE_STORE");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "agendasync-google") : dir;
            }
        }

        private string FilePath
        {
            get
            {
                var name = new string(Account.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '\\' ? '_' : c).ToArray());
                return Path.Combine(Root, name + ".json");
            }
        }

        /// <summary>Runs one request against the account's data; changes are saved when it returns.</summary>
        internal T Run<T>(Func<AccountData, T> work, bool writes)
        {
            lock (sync)
            {
                AccountData data = File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<AccountData>(File.ReadAllText(FilePath), settings)
                    : NewAccount();
                T result = work(data);
                if (writes || !File.Exists(FilePath))
                {
                    Directory.CreateDirectory(Root);
                    var tmp = FilePath + ".tmp";
                    File.WriteAllText(tmp, JsonConvert.SerializeObject(data, settings));
                    if (File.Exists(FilePath)) File.Delete(FilePath);
                    File.Move(tmp, FilePath);
                }
                // The caller gets its own copy, as it would from the wire.
                return Copy(result);
            }
        }

        /// <summary>A new account holds its primary calendar, whose id is the account's e-mail.</summary>
        private AccountData NewAccount()
        {
            var data = new AccountData();
            data.Calendars.Add(new CalendarData.CalendarListEntry { Id = Account, Summary = Account });
            data.Events[Account] = new List<CalendarData.Event>();
            data.Acl[Account] = new List<CalendarData.AclRule> { new CalendarData.AclRule { Role = "owner" } };
            return data;
        }

        internal static T Copy<T>(T value)
        {
            if (value == null || value is string) return value;
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, settings), settings);
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        internal static GoogleApiException NotFound(string service, string what)
        {
            return new GoogleApiException(service, "Not Found: " + what) { HttpStatusCode = HttpStatusCode.NotFound };
        }

        internal static CalendarData.CalendarListEntry Calendar(AccountData data, string calendarId)
        {
            var cal = data.Calendars.FirstOrDefault(c => c.Id == calendarId);
            if (cal == null) throw NotFound("calendar", "calendar " + calendarId);
            return cal;
        }

        internal static List<CalendarData.Event> EventsOf(AccountData data, string calendarId)
        {
            Calendar(data, calendarId);
            List<CalendarData.Event> list;
            if (!data.Events.TryGetValue(calendarId, out list)) data.Events[calendarId] = list = new List<CalendarData.Event>();
            return list;
        }

        internal static CalendarData.Event Event(AccountData data, string calendarId, string eventId)
        {
            var ev = EventsOf(data, calendarId).FirstOrDefault(e => e.Id == eventId);
            if (ev == null) throw NotFound("calendar", "event " + eventId);
            return ev;
        }

        internal static PeopleData.ContactGroup Group(AccountData data, string resourceName)
        {
            var group = data.Groups.FirstOrDefault(g => g.ResourceName == resourceName);
            if (group == null) throw NotFound("people", "contact group " + resourceName);
            return group;
        }
    }
}
