namespace ASP {

    /// <summary>
    /// global_asax: the application class that Global.asax names and the page's ApplicationInstance returns.
    /// </summary>
    public class global_asax : global::System.Web.HttpApplication {
    }
}
