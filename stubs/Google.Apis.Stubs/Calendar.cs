// Stand-in for the Google.Apis.Calendar.v3 client library: the types and members AgendaSync
// calls, each request doing its work on the local store (LocalStore.cs) of the signed-in account.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Stubs;

namespace Google.Apis.Calendar.v3
{
    public class CalendarService : IDisposable
    {
        public static class Scope
        {
            public const string Calendar = "https://www.googleapis.com/auth/calendar";
        }

        public CalendarService(BaseClientService.Initializer initializer)
        {
            var store = new LocalStore(initializer);
            Events = new EventsResource(store);
            Calendars = new CalendarsResource(store);
            CalendarList = new CalendarListResource(store);
            Acl = new AclResource(store);
        }

        public virtual EventsResource Events { get; private set; }
        public virtual CalendarsResource Calendars { get; private set; }
        public virtual CalendarListResource CalendarList { get; private set; }
        public virtual AclResource Acl { get; private set; }

        /// <summary>
        /// Disposing does nothing in this stub, unlike the client library, whose service disposal
        /// also disposes its HTTP client, so a disposed service here keeps working.
        /// </summary>
        public void Dispose() { }
    }

    public class EventsResource
    {
        private readonly LocalStore store;
        internal EventsResource(LocalStore store) { this.store = store; }

        public virtual GetRequest Get(string calendarId, string eventId) { return new GetRequest { Store = store, CalendarId = calendarId, EventId = eventId }; }
        public virtual InsertRequest Insert(Event body, string calendarId) { return new InsertRequest { Store = store, Body = LocalStore.Copy(body), CalendarId = calendarId }; }
        public virtual UpdateRequest Update(Event body, string calendarId, string eventId) { return new UpdateRequest { Store = store, Body = LocalStore.Copy(body), CalendarId = calendarId, EventId = eventId }; }
        public virtual ListRequest List(string calendarId) { return new ListRequest { Store = store, CalendarId = calendarId }; }
        public virtual MoveRequest Move(string calendarId, string eventId, string destination) { return new MoveRequest { Store = store, CalendarId = calendarId, EventId = eventId, Destination = destination }; }

        public class GetRequest : StoreRequest<Event>
        {
            internal string CalendarId, EventId;
            public virtual string TimeZone { get; set; }
            internal override bool Writes { get { return false; } }
            internal override Event Run(AccountData data) { return LocalStore.Event(data, CalendarId, EventId); }
        }

        public class InsertRequest : StoreRequest<Event>
        {
            internal Event Body;
            internal string CalendarId;
            internal override bool Writes { get { return true; } }
            internal override Event Run(AccountData data)
            {
                var list = LocalStore.EventsOf(data, CalendarId);
                Body.Id = LocalStore.NewId();
                Body.Created = Body.Updated = DateTime.Now;
                Body.Status = Body.Status ?? "confirmed";
                Body.Sequence = Body.Sequence ?? 0;
                Body.Organizer = new Event.OrganizerData { Email = CalendarId };
                list.Add(Body);
                return Body;
            }
        }

        public class UpdateRequest : StoreRequest<Event>
        {
            internal Event Body;
            internal string CalendarId, EventId;
            internal override bool Writes { get { return true; } }
            internal override Event Run(AccountData data)
            {
                var list = LocalStore.EventsOf(data, CalendarId);
                var old = LocalStore.Event(data, CalendarId, EventId);
                Body.Id = old.Id;
                Body.Created = old.Created;
                Body.Updated = DateTime.Now;
                Body.Status = Body.Status ?? "confirmed";
                Body.Sequence = Body.Sequence ?? old.Sequence;
                Body.Organizer = old.Organizer;
                list[list.IndexOf(old)] = Body;
                return Body;
            }
        }

        public class ListRequest : StoreRequest<Events>
        {
            private const int pageSize = 250;
            internal string CalendarId;
            public virtual DateTime? UpdatedMin { get; set; }
            public virtual string TimeZone { get; set; }
            public virtual bool? ShowDeleted { get; set; }
            public virtual string PageToken { get; set; }
            internal override bool Writes { get { return false; } }
            internal override Events Run(AccountData data)
            {
                var all = LocalStore.EventsOf(data, CalendarId)
                    .Where(e => ShowDeleted == true || e.Status != "cancelled")
                    .Where(e => !UpdatedMin.HasValue || e.Updated >= UpdatedMin.Value)
                    .ToList();
                // The page token in this stub is just the decimal offset of the next item, so an
                // empty token starts at 0 and any non-numeric token makes int.Parse throw. The
                // real service hands back opaque tokens that the caller must not build or read.
                int start = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken);
                return new Events
                {
                    Items = all.Skip(start).Take(pageSize).ToList(),
                    NextPageToken = start + pageSize < all.Count ? (start + pageSize).ToString() : null,
                };
            }
        }

        public class MoveRequest : StoreRequest<Event>
        {
            internal string CalendarId, EventId, Destination;
            internal override bool Writes { get { return true; } }
            internal override Event Run(AccountData data)
            {
                var target = LocalStore.EventsOf(data, Destination);
                var ev = LocalStore.Event(data, CalendarId, EventId);
                LocalStore.EventsOf(data, CalendarId).Remove(ev);
                ev.Organizer = new Event.OrganizerData { Email = Destination };
                ev.Updated = DateTime.Now;
                target.Add(ev);
                return ev;
            }
        }
    }

    public class CalendarsResource
    {
        private readonly LocalStore store;
        internal CalendarsResource(LocalStore store) { this.store = store; }

        public virtual InsertRequest Insert(Data.Calendar body) { return new InsertRequest { Store = store, Body = LocalStore.Copy(body) }; }
        public virtual DeleteRequest Delete(string calendarId) { return new DeleteRequest { Store = store, CalendarId = calendarId }; }

        public class InsertRequest : StoreRequest<Data.Calendar>
        {
            internal Data.Calendar Body;
            internal override bool Writes { get { return true; } }
            internal override Data.Calendar Run(AccountData data)
            {
                Body.Id = LocalStore.NewId() + "@group.calendar.google.com";
                data.Calendars.Add(new CalendarListEntry { Id = Body.Id, Summary = Body.Summary, Description = Body.Description });
                data.Events[Body.Id] = new List<Event>();
                data.Acl[Body.Id] = new List<AclRule> { new AclRule { Role = "owner" } };
                return Body;
            }
        }

        /// <summary>Drops the calendar with its events and sharing; the answer is empty on success.</summary>
        public class DeleteRequest : StoreRequest<string>
        {
            internal string CalendarId;
            internal override bool Writes { get { return true; } }
            internal override string Run(AccountData data)
            {
                if (CalendarId == Store.Account) throw new GoogleApiException("calendar", "Cannot delete primary calendar.") { HttpStatusCode = System.Net.HttpStatusCode.BadRequest };
                data.Calendars.Remove(LocalStore.Calendar(data, CalendarId));
                data.Events.Remove(CalendarId);
                data.Acl.Remove(CalendarId);
                return "";
            }
        }
    }

    public class CalendarListResource
    {
        private readonly LocalStore store;
        internal CalendarListResource(LocalStore store) { this.store = store; }

        public virtual GetRequest Get(string calendarId) { return new GetRequest { Store = store, CalendarId = calendarId }; }
        public virtual UpdateRequest Update(CalendarListEntry body, string calendarId) { return new UpdateRequest { Store = store, Body = LocalStore.Copy(body), CalendarId = calendarId }; }
        public virtual ListRequest List() { return new ListRequest { Store = store }; }

        public class GetRequest : StoreRequest<CalendarListEntry>
        {
            internal string CalendarId;
            internal override bool Writes { get { return false; } }
            internal override CalendarListEntry Run(AccountData data) { return LocalStore.Calendar(data, CalendarId); }
        }

        public class UpdateRequest : StoreRequest<CalendarListEntry>
        {
            internal CalendarListEntry Body;
            internal string CalendarId;
            /// <summary>Only when set are the hex BackgroundColor and ForegroundColor taken.</summary>
            public virtual bool? ColorRgbFormat { get; set; }
            internal override bool Writes { get { return true; } }
            internal override CalendarListEntry Run(AccountData data)
            {
                var entry = LocalStore.Calendar(data, CalendarId);
                entry.Summary = Body.Summary;
                entry.Description = Body.Description;
                // ColorId is copied as given even when ColorRgbFormat is true, unlike the Calendar
                // API, which then sets ColorId to the closest palette entry for the RGB colours.
                entry.ColorId = Body.ColorId;
                if (ColorRgbFormat == true)
                {
                    entry.BackgroundColor = Body.BackgroundColor;
                    entry.ForegroundColor = Body.ForegroundColor;
                }
                return entry;
            }
        }

        public class ListRequest : StoreRequest<CalendarList>
        {
            public virtual bool? ShowHidden { get; set; }
            internal override bool Writes { get { return false; } }
            /// <summary>
            /// ShowHidden is ignored in this stub, and every entry of the account is returned. The
            /// Calendar API leaves out hidden entries unless ShowHidden is true.
            /// </summary>
            internal override CalendarList Run(AccountData data) { return new CalendarList { Items = data.Calendars.ToList() }; }
        }
    }

    public class AclResource
    {
        private readonly LocalStore store;
        internal AclResource(LocalStore store) { this.store = store; }

        public virtual ListRequest List(string calendarId) { return new ListRequest { Store = store, CalendarId = calendarId }; }
        public virtual InsertRequest Insert(AclRule body, string calendarId) { return new InsertRequest { Store = store, Body = LocalStore.Copy(body), CalendarId = calendarId }; }

        public class ListRequest : StoreRequest<Acl>
        {
            internal string CalendarId;
            internal override bool Writes { get { return false; } }
            internal override Acl Run(AccountData data)
            {
                LocalStore.Calendar(data, CalendarId);
                return new Acl { Items = data.Acl[CalendarId].ToList() };
            }
        }

        public class InsertRequest : StoreRequest<AclRule>
        {
            internal AclRule Body;
            internal string CalendarId;
            /// <summary>
            /// SendNotifications is never read in this stub, so inserting a rule sends nothing. The
            /// Calendar API sends a sharing notice by default.
            /// </summary>
            public virtual bool? SendNotifications { get; set; }
            internal override bool Writes { get { return true; } }
            internal override AclRule Run(AccountData data)
            {
                LocalStore.Calendar(data, CalendarId);
                // The rule is appended without checking its scope or looking for an existing rule
                // for the same grantee, so inserting twice leaves two entries. The Calendar API
                // requires a scope and keys each rule by it.
                data.Acl[CalendarId].Add(Body);
                return Body;
            }
        }
    }
}

namespace Google.Apis.Calendar.v3.Data
{
    public class Event
    {
        public virtual string Id { get; set; }
        public virtual string Summary { get; set; }
        public virtual string Description { get; set; }
        public virtual string Location { get; set; }
        public virtual string Status { get; set; }
        public virtual int? Sequence { get; set; }
        public virtual EventDateTime Start { get; set; }
        public virtual EventDateTime End { get; set; }
        public virtual DateTime? Created { get; set; }
        public virtual DateTime? Updated { get; set; }
        public virtual OrganizerData Organizer { get; set; }
        public virtual IList<string> Recurrence { get; set; }
        public virtual ExtendedPropertiesData ExtendedProperties { get; set; }

        public class OrganizerData
        {
            public virtual string Email { get; set; }
        }

        public class ExtendedPropertiesData
        {
            public virtual IDictionary<string, string> Shared { get; set; }
        }
    }

    public class EventDateTime
    {
        /// <summary>All-day events carry Date ("yyyy-MM-dd"), the others DateTime.</summary>
        public virtual string Date { get; set; }
        public virtual DateTime? DateTime { get; set; }
        public virtual string TimeZone { get; set; }
    }

    public class Events
    {
        public virtual IList<Event> Items { get; set; }
        public virtual string NextPageToken { get; set; }
    }

    public class Calendar
    {
        public virtual string Id { get; set; }
        public virtual string Summary { get; set; }
        public virtual string Description { get; set; }
        public virtual string TimeZone { get; set; }
    }

    public class CalendarList
    {
        public virtual IList<CalendarListEntry> Items { get; set; }
    }

    public class CalendarListEntry
    {
        public virtual string Id { get; set; }
        public virtual string Summary { get; set; }
        public virtual string Description { get; set; }
        public virtual string ColorId { get; set; }
        public virtual string BackgroundColor { get; set; }
        public virtual string ForegroundColor { get; set; }
    }

    public class Acl
    {
        public virtual IList<AclRule> Items { get; set; }
    }

    public class AclRule
    {
        public virtual string Role { get; set; }
    }
}
