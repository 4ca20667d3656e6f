/*
 * Holds the name of the custom Click binding target for views.
 */
namespace Inspector.Droid.Bindings
{
    internal static class InspectorPropertyBindingConstants
    {        
        public const string View_Click = "Click";
    }
}
