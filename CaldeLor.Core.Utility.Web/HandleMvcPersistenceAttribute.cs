namespace CaldeLor.Core.Utility.Web
{
    using System.Web.Mvc;

    using Microsoft.Practices.Unity;

    using CaldeLor.Core.Persistence;
    using CaldeLor.Core.Utility.DependencyInjection;

    /// <summary>
    /// The handle persistence attribute for mvc action filter class.
    /// </summary>
    public sealed class HandleMvcPersistenceAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Called when action is executed.
        /// </summary>
        /// <param name="filterContext">The filter context.</param>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // The repository is resolved from the container each time, so under a per-request
            // lifetime, begin and end reach the same instance.
            IUnityContainer container = DependencyInjectionContainerFactory.GetContainer();
            var persistence = container.Resolve<IRepository>();
            persistence.BeginUnitOfWork();
        }

        /// <summary>
        /// Called when action is executed; an action that threw has no result to execute, so its
        /// unit of work ends here.
        /// </summary>
        /// <param name="filterContext">The filter context.</param>
        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            base.OnActionExecuted(filterContext);
            if (filterContext.Exception != null && !filterContext.ExceptionHandled)
            {
                IUnityContainer container = DependencyInjectionContainerFactory.GetContainer();
                var persistence = container.Resolve<IRepository>();
                persistence.EndUnitOfWork();
            }
        }

        /// <summary>
        /// Called when action result is executed.
        /// </summary>
        /// <param name="filterContext">The filter context.</param>
        public override void OnResultExecuted(ResultExecutedContext filterContext)
        {
            // The unit of work ends only after the result has executed, so views that read lazily
            // loaded data still have it open.
            base.OnResultExecuted(filterContext);
            IUnityContainer container = DependencyInjectionContainerFactory.GetContainer();
            var persistence = container.Resolve<IRepository>();
            // MVC runs this after a result that threw as well.
            persistence.EndUnitOfWork();
        }
    }
}
