/*
 * Builds AX7Settings from the base class's parsed Settings when constructed and again on every
 * ConnectionString set, and creates the logger that reports driver use once per connection.
 */
using MELMETIX.ADONET.Core;
using MELMETIX.AX7.Core.Utilities;

namespace MELMETIX.AX7
{
    public class AX7Connection : BaseConnection<AX7Command>
    {
        public AX7Settings Ax7Settings { get; private set; }

        public AX7Connection(string sConnString) : base(sConnString)
        {
            Ax7Settings = new AX7Settings(Settings);
            Logger = new AX7Logger<AX7Connection>();
            Logger.NotifyDriverUsed();
        }

        public override string ConnectionString
        {
            get
            {
                return base.ConnectionString;
            }
            set
            {
                base.ConnectionString = value;
                // Rebuilt after the base setter so the typed settings match the new connection
                // string.
                Ax7Settings = new AX7Settings(Settings);
            }
        }
    }
}
