// Stand-in for Volo.Abp.Localization (not served by NuGet here): records each resource's base types.
using System;
using System.Collections.Generic;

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

public class LocalizationResource
{
    public List<Type> BaseResourceTypes { get; } = new();

    public LocalizationResource AddBaseTypes(params Type[] types)
    {
        BaseResourceTypes.AddRange(types);
        return this;
    }
}
