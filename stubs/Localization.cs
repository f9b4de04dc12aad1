// Stand-in for Volo.Abp.Localization (not served here): records base resource types.

namespace Volo.Abp.Localization;

public class AbpLocalizationOptions
{
    public LocalizationResourceDictionary Resources { get; } = new();
}

public class LocalizationResourceDictionary : Dictionary<Type, LocalizationResource>
{
    public LocalizationResource Get<TResource>()
    {
        return TryGetValue(typeof(TResource), out var resource) ? resource : this[typeof(TResource)] = new LocalizationResource();
    }
}

// A resource, as the list of its base resource types.
public class LocalizationResource : List<Type>
{
    public LocalizationResource AddBaseTypes(params Type[] types)
    {
        AddRange(types);
        return this;
    }
}
