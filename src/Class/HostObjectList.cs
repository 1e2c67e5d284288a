/*
 * Names the host kinds; None comes first, so it is the enum's default value.
 */
namespace EvviZo.Class
{
    public class HostObjectList
    {
        public enum HostType
        {
            None,
            Ashrait,
        }
    }
}
