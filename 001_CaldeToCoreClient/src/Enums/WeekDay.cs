/*
 * Days valued Sunday 0 to Saturday 6, the same numbers as System.DayOfWeek.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum WeekDay
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thurday,
        Friday,
        Saturday
    }
}
