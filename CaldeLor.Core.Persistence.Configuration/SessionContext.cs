/*
 * Selects how NHibernate scopes the current session to an execution context.
 */
namespace CaldeLor.Core.Persistence.Configuration
{
    public enum SessionContext
    {
        Call,
        ThreadStatic,
        WcfService,
        Web
    }
}
