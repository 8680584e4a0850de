/*
 * Holds one shared TraceSource named "Polyglot", which the regional code uses for logging.
 */
using System.Diagnostics;

namespace AlveTra.Polyglot
{
    static class Tracer
    {
        private static TraceSource _traceSource;
        static Tracer()
        {
            _traceSource = new TraceSource("Polyglot");
        }

        public static TraceSource TraceSource        
        {
            get { return _traceSource; }            
        }
    }
}
