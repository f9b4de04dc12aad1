// Stand-in for Volo.Abp.AspNetCore.Mvc (not served here): controller base and MVC module.
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Volo.Abp.Modularity;

namespace Volo.Abp.AspNetCore.Mvc;

public abstract class AbpControllerBase : ControllerBase
{
    public Type LocalizationResource { get; set; }

    protected ILogger Logger => HttpContext.RequestServices.GetRequiredService<ILoggerFactory>().CreateLogger(GetType());
}

public class AbpAspNetCoreMvcModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        var mvcBuilder = context.Services.AddControllers(options =>
        {
            options.Filters.Add(new UserFriendlyExceptionFilter());
            options.Conventions.Add(new JsonBodyConvention());
        });
        context.Services.ExecutePreConfiguredActions(mvcBuilder);
    }
}

public class UserFriendlyExceptionFilter : IExceptionFilter
{
    public void OnException(ExceptionContext context)
    {
        // Only UserFriendlyException is answered here, and only with a message. ABP's exception
        // filter also answers other exceptions and adds fields such as code and details.
        if (context.Exception is not UserFriendlyException exception) return;
        context.Result = new ObjectResult(new { error = new { message = exception.Message } }) { StatusCode = 403 };
        context.ExceptionHandled = true;
    }
}

// POST and PUT actions read a class-type parameter that names no source from the JSON body.
public class JsonBodyConvention : IActionModelConvention
{
    public void Apply(ActionModel action)
    {
        if (!action.Attributes.Any(a => a is HttpPostAttribute or HttpPutAttribute)) return;
        foreach (var parameter in action.Parameters.Where(p => p.BindingInfo?.BindingSource == null && p.ParameterType.IsClass && p.ParameterType != typeof(string)))
            parameter.BindingInfo = BindingInfo.GetBindingInfo(new object[] { new FromBodyAttribute() });
    }
}

public static class AbpMvcBuilderExtensions
{
    public static void AddApplicationPartIfNotExists(this IMvcBuilder mvcBuilder, Assembly assembly)
    {
        if (mvcBuilder.PartManager.ApplicationParts.OfType<AssemblyPart>().All(p => p.Assembly != assembly))
            mvcBuilder.AddApplicationPart(assembly);
    }
}
