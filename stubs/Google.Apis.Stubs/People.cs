// Stand-in for the Google.Apis.PeopleService.v1 client library: the types and members AgendaSync
// calls, each request doing its work on the local store (LocalStore.cs) of the signed-in account.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Apis.PeopleService.v1.Data;
using Google.Apis.Services;
using Google.Apis.Stubs;
using Google.Apis.Util;

namespace Google.Apis.PeopleService.v1
{
    public class PeopleServiceService : IDisposable
    {
        public static class Scope
        {
            public const string Contacts = "https://www.googleapis.com/auth/contacts";
        }

        public PeopleServiceService(BaseClientService.Initializer initializer)
        {
            var store = new LocalStore(initializer);
            People = new PeopleResource(store);
            ContactGroups = new ContactGroupsResource(store);
        }

        public virtual PeopleResource People { get; private set; }
        public virtual ContactGroupsResource ContactGroups { get; private set; }

        /// <summary>
        /// Does nothing here, whereas the real service's Dispose releases its HTTP client; this
        /// stub holds nothing that needs releasing.
        /// </summary>
        public void Dispose() { }
    }

    public class PeopleResource
    {
        private readonly LocalStore store;
        internal PeopleResource(LocalStore store) { this.store = store; }

        public virtual CreateContactRequest CreateContact(Person body) { return new CreateContactRequest { Store = store, Body = LocalStore.Copy(body) }; }
        public virtual GetBatchGetRequest GetBatchGet() { return new GetBatchGetRequest { Store = store }; }

        public class CreateContactRequest : StoreRequest<Person>
        {
            internal Person Body;
            internal override bool Writes { get { return true; } }
            internal override Person Run(AccountData data)
            {
                Body.ResourceName = "people/c" + LocalStore.NewId();
                data.People.Add(Body);
                return Body;
            }
        }

        /// <summary>Answers each requested resource name, with no person where it is unknown.</summary>
        public class GetBatchGetRequest : StoreRequest<GetPeopleResponse>
        {
            public virtual Repeatable<string> ResourceNames { get; set; }
            public virtual string PersonFields { get; set; }
            internal override bool Writes { get { return false; } }
            /// <summary>
            /// PersonFields is ignored, so every stored field comes back, whereas the real People
            /// API rejects a batch get without personFields and returns only the fields it names. A
            /// name that matches no stored person gives a response whose Person is null, with no
            /// status set.
            /// </summary>
            internal override GetPeopleResponse Run(AccountData data)
            {
                return new GetPeopleResponse
                {
                    Responses = (ResourceNames ?? new Repeatable<string>(new string[0]))
                        .Select(name => new PersonResponse { Person = data.People.FirstOrDefault(p => p.ResourceName == name) })
                        .ToList(),
                };
            }
        }
    }

    public class ContactGroupsResource
    {
        private readonly LocalStore store;
        internal ContactGroupsResource(LocalStore store)
        {
            this.store = store;
            Members = new MembersResource(store);
        }

        public virtual MembersResource Members { get; private set; }

        public virtual ListRequest List() { return new ListRequest { Store = store }; }
        public virtual GetRequest Get(string resourceName) { return new GetRequest { Store = store, ResourceName = resourceName }; }
        public virtual CreateRequest Create(CreateContactGroupRequest body) { return new CreateRequest { Store = store, Body = LocalStore.Copy(body) }; }
        public virtual DeleteRequest Delete(string resourceName) { return new DeleteRequest { Store = store, ResourceName = resourceName }; }

        public class ListRequest : StoreRequest<ListContactGroupsResponse>
        {
            internal override bool Writes { get { return false; } }
            internal override ListContactGroupsResponse Run(AccountData data)
            {
                // Lists only the groups created through this store, all in one page; the real list
                // also returns the account's system groups and pages its results.
                return new ListContactGroupsResponse { ContactGroups = data.Groups.ToList() };
            }
        }

        /// <summary>The group with at most MaxMembers of its members' resource names.</summary>
        public class GetRequest : StoreRequest<ContactGroup>
        {
            internal string ResourceName;
            public virtual int? MaxMembers { get; set; }
            internal override bool Writes { get { return false; } }
            internal override ContactGroup Run(AccountData data)
            {
                var group = LocalStore.Copy(LocalStore.Group(data, ResourceName));
                if (group.MemberResourceNames != null)
                {
                    group.MemberResourceNames = group.MemberResourceNames.Take(MaxMembers ?? 0).ToList();
                    if (group.MemberResourceNames.Count == 0) group.MemberResourceNames = null;
                }
                return group;
            }
        }

        public class CreateRequest : StoreRequest<ContactGroup>
        {
            internal CreateContactGroupRequest Body;
            internal override bool Writes { get { return true; } }
            internal override ContactGroup Run(AccountData data)
            {
                var group = Body.ContactGroup;
                group.ResourceName = "contactGroups/" + LocalStore.NewId();
                group.MemberResourceNames = null;
                data.Groups.Add(group);
                return group;
            }
        }

        /// <summary>Drops the group; with DeleteContacts its members are deleted too.</summary>
        public class DeleteRequest : StoreRequest<string>
        {
            internal string ResourceName;
            public virtual bool? DeleteContacts { get; set; }
            internal override bool Writes { get { return true; } }
            internal override string Run(AccountData data)
            {
                var group = LocalStore.Group(data, ResourceName);
                data.Groups.Remove(group);
                if (DeleteContacts == true && group.MemberResourceNames != null)
                {
                    data.People.RemoveAll(p => group.MemberResourceNames.Contains(p.ResourceName));
                    foreach (var other in data.Groups.Where(g => g.MemberResourceNames != null))
                        other.MemberResourceNames = other.MemberResourceNames.Where(n => !group.MemberResourceNames.Contains(n)).ToList();
                }
                return "";
            }
        }

        public class MembersResource
        {
            private readonly LocalStore store;
            internal MembersResource(LocalStore store) { this.store = store; }

            public virtual ModifyRequest Modify(ModifyContactGroupMembersRequest body, string resourceName)
            {
                return new ModifyRequest { Store = store, Body = LocalStore.Copy(body), ResourceName = resourceName };
            }

            /// <summary>Adds the named people that exist to the group's members.</summary>
            public class ModifyRequest : StoreRequest<ModifyContactGroupMembersResponse>
            {
                internal ModifyContactGroupMembersRequest Body;
                internal string ResourceName;
                internal override bool Writes { get { return true; } }
                /// <summary>
                /// Names that match no stored person are skipped silently and the response comes
                /// back empty, whereas the real API reports them in notFoundResourceNames. This
                /// stub also offers no way to remove members.
                /// </summary>
                internal override ModifyContactGroupMembersResponse Run(AccountData data)
                {
                    var group = LocalStore.Group(data, ResourceName);
                    var members = group.MemberResourceNames ?? new List<string>();
                    foreach (var name in Body.ResourceNamesToAdd ?? new List<string>())
                        if (data.People.Any(p => p.ResourceName == name) && !members.Contains(name)) members.Add(name);
                    group.MemberResourceNames = members.Count > 0 ? members : null;
                    return new ModifyContactGroupMembersResponse();
                }
            }
        }
    }
}

namespace Google.Apis.PeopleService.v1.Data
{
    public class Person
    {
        public virtual string ResourceName { get; set; }
        public virtual IList<Name> Names { get; set; }
        public virtual IList<UserDefined> UserDefined { get; set; }
        public virtual IList<EmailAddress> EmailAddresses { get; set; }
        public virtual IList<PhoneNumber> PhoneNumbers { get; set; }
        public virtual IList<Birthday> Birthdays { get; set; }
        public virtual IList<Address> Addresses { get; set; }
        public virtual IList<Biography> Biographies { get; set; }
    }

    public class Name
    {
        public virtual string GivenName { get; set; }
        public virtual string FamilyName { get; set; }
    }

    public class UserDefined
    {
        public virtual string Key { get; set; }
        public virtual string Value { get; set; }
    }

    public class EmailAddress
    {
        public virtual string Value { get; set; }
    }

    public class PhoneNumber
    {
        public virtual string Value { get; set; }
        public virtual string Type { get; set; }
    }

    public class Birthday
    {
        public virtual Date Date { get; set; }
    }

    public class Date
    {
        public virtual int? Day { get; set; }
        public virtual int? Month { get; set; }
        public virtual int? Year { get; set; }
    }

    public class Address
    {
        public virtual string StreetAddress { get; set; }
        public virtual string City { get; set; }
        public virtual string PostalCode { get; set; }
    }

    public class Biography
    {
        public virtual string Value { get; set; }
    }

    public class ContactGroup
    {
        public virtual string ResourceName { get; set; }
        public virtual string Name { get; set; }
        public virtual IList<string> MemberResourceNames { get; set; }
    }

    public class CreateContactGroupRequest
    {
        public virtual ContactGroup ContactGroup { get; set; }
    }

    public class ListContactGroupsResponse
    {
        public virtual IList<ContactGroup> ContactGroups { get; set; }
    }

    public class GetPeopleResponse
    {
        public virtual IList<PersonResponse> Responses { get; set; }
    }

    public class PersonResponse
    {
        public virtual Person Person { get; set; }
    }

    public class ModifyContactGroupMembersRequest
    {
        public virtual IList<string> ResourceNamesToAdd { get; set; }
    }

    public class ModifyContactGroupMembersResponse
    {
    }
}
