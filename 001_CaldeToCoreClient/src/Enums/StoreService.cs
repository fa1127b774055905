/*
 * Services a store can offer, from pickup and delivery to in-store counters and amenities. There
 * are twenty members, from Pickup 0 to ATM 19.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum StoreService
    {
        Pickup,
        Delivery,
        Cafeteria,
        Pharmacy,
        Florist,
        BeautySalon,
        Loto,
        WaterPayment,
        ElectricityPayment,
        Optic,
        DentalOffcie,
        DriveThru,
        Dinein,
        Wifi,
        TableService,
        Lockers,
        Vended,
        Smoothie,
        Coffee,
        ATM
    }
}
