namespace CaldeLor.Core.Utility.Web
{
    using System.Web;

    using Microsoft.Practices.Unity;

    /// <summary>
    /// The per request lifetime manager class.
    /// </summary>
    public class PerRequestLifetimeManager : LifetimeManager
    {
        /// <summary>
        /// The key.
        /// </summary>
        private readonly object key = new object();

        /// <summary>
        /// Retrieve a value from the backing store associated with this Lifetime policy.
        /// </summary>
        /// <returns>
        /// the object desired, or null if no such object is currently stored.
        /// </returns>
        public override object GetValue()
        {
            // Outside a web request there is no store, and null makes the container build a new
            // instance.
            if (HttpContext.Current != null && HttpContext.Current.Items.Contains(this.key))
            {
                return HttpContext.Current.Items[this.key];
            }

            return null;
        }

        /// <summary>
        /// Remove the given object from the backing store.
        /// </summary>
        public override void RemoveValue()
        {
            // Items is discarded at the end of each request, so the value lives only for one
            // request. It is not disposed here.
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Items.Remove(this.key);
            }
        }

        /// <summary>
        /// Stores the instance in the backing store.
        /// </summary>
        /// <param name="newValue">The object being stored.</param>
        public override void SetValue(object newValue)
        {
            // Without a current request the value is dropped, so each later resolve outside a
            // request creates a new instance.
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Items[this.key] = newValue;
            }
        }
    }
}
