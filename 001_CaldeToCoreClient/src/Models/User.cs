/*
 * Basic user identity: names, gender, avatar, an optional birth date and a push channel, with
 * CompleteName built from the two names.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;

    using CaldeTo.Core.Client.Enums;

    public class User
    {
        public string Avatar { get; set; }
        public string FirstName { get; set; }
        public Gender Gender { get; set; }
        public string Id { get; set; }
        public string LastName { get; set; }

        public DateTime? BirthDate { get; set; }

        public string CompleteName
        {
            get
            {
                // A null part becomes empty and leaves a stray space, for example "A " when
                // LastName is null.
                return FirstName + " " + LastName;
            }
        }

        public string PushChannel { get; set; }
    }
}
