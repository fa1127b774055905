namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// The mixed casing is kept as is, so the string forms differ in case. customDepartment04 to 06
    /// come after Disconnected, so they are not next to 01 to 03 in value. Append new members only
    /// at the end.
    /// </summary>
    public enum SearchType
    {
        all,
        department,
        category,
        favorites,
        wishlist,
        offers,
        sponsored,
        mypantry,
        winebot,
        recentlyadded,
        madeLocally,
        econocatalog,
        customDepartment01,
        customDepartment02,
        customDepartment03,
        healthy,
        AllNatural,
        LactoseFree,
        SugarFree,
        Keto,
        Organic,
        Vegan,
        Vegetarian,
        GlutenFree,
        Antioxidant,
        NutFree,
        NonGmo,
        GrassFed,
        Grouping,
        Disconnected,
        customDepartment04,
        customDepartment05,
        customDepartment06
    }
}
