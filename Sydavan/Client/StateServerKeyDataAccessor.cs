  /*
   * Adds no behavior; passes the key and read-lock flag unchanged to DataAccessor's constructor.
   */
  namespace Sydavan.Client
  {
    internal class StateServerKeyDataAccessor : DataAccessor
    {
      internal StateServerKeyDataAccessor(StateServerKey key, bool lockWhenReading) : base(key, lockWhenReading)
      {
      }
    }
  }
