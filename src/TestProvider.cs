/*
 * Defines an empty settings provider whose constructor only logs a to-do.
 */
using System.Configuration.Provider;

namespace Peltaro {
	public class TestProvider : ProviderBase 
    {
        public TestProvider()
        {
            Log.Todo();
        }
    }
}
