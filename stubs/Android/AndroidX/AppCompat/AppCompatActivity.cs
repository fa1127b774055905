// Stands in for AndroidX.AppCompat.App.AppCompatActivity (Xamarin.AndroidX.AppCompat): the compat base
// screen, in the activity chain of the core stand-in.
namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// An activity with the compat action bar features (none are used).
    /// </summary>
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
    }
}
