namespace Utilities
{
    /// <summary>
    /// A PrefabInstantiator for the generic avatar prefab.
    /// </summary>
    public class GenericAvatarInstantiator : PrefabInstantiator
    {
        /// <summary>
        /// Creates the avatar once; later calls return the same one.
        /// </summary>
        public View.GenericAvatar Instantiate()
        {
            return Instantiate<View.GenericAvatar>();
        }
    }
}
