/*
 * Holds one network command's argument, URL, runtime class name, numeric id and compression flag,
 * which defaults to true.
 */
namespace NetworkUtils
{
    public class NetworkCommand
    {
        // Basic properties.
        public bool m_compress = true;

        // Fields.
        public NetworkArgument m_arg;
        public string m_url;
        public string m_runtimeClass;
        public uint m_id;
    }
}
