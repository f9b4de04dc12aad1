// Stand-in for Volo.Abp.Json (not served here): System.Text.Json, camelCase or PascalCase.
using System.Text.Json;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Json;

public interface IJsonSerializer
{
    T Deserialize<T>(string jsonString);
}

public class AbpSystemTextJsonSerializer : IJsonSerializer, ITransientDependency
{
    public T Deserialize<T>(string jsonString)
    {
        return JsonSerializer.Deserialize<T>(jsonString, JsonSerializerOptions.Web);
    }
}
