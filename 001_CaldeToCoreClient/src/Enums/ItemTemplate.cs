/*
 * Item layout templates: Regular 0, Book 1 and WineBot 2.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum ItemTemplate
    {
        Regular,
        Book,
        WineBot
    }
} 
