namespace ZALVOVEL.Core.Contracts
{
    /// <summary>
    /// A user's session state; AppSession is the one kept by the site.
    /// </summary>
    public interface ISession
    {
    }
}
