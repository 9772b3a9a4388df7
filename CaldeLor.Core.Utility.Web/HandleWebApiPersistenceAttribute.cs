namespace CaldeLor.Core.Utility.Web
{
    using System.Web.Http.Controllers;
    using System.Web.Http.Filters;

    using Microsoft.Practices.Unity;

    using CaldeLor.Core.Persistence;
    using CaldeLor.Core.Utility.DependencyInjection;

    /// <summary>
    /// The handle persistence attribute for web api action filter class.
    /// </summary>
    public sealed class HandleWebApiPersistenceAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Occurs before the action method is invoked.
        /// </summary>
        /// <param name="actionContext">The action context.</param>
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            base.OnActionExecuting(actionContext);
            // The unit of work opens before the action runs. The container's lifetime setting
            // decides which repository instance is used.
            IUnityContainer container = DependencyInjectionContainerFactory.GetContainer();
            var persistence = container.Resolve<IRepository>();
            persistence.BeginUnitOfWork();
        }

        /// <summary>
        /// Occurs after the action method is invoked.
        /// </summary>
        /// <param name="actionExecutedContext">The executed action context.</param>
        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            // This runs after the action whether it succeeded or threw, and the response may still
            // be serialized after the unit of work has ended.
            base.OnActionExecuted(actionExecutedContext);
            IUnityContainer container = DependencyInjectionContainerFactory.GetContainer();
            var persistence = container.Resolve<IRepository>();
            persistence.EndUnitOfWork();
        }
    }
}
