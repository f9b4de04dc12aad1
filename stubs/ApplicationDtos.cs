// Stand-in for Volo.Abp.Ddd.Application.Contracts (not served here): paging DTOs.

namespace Volo.Abp.Application.Dtos;

public class PagedAndSortedResultRequestDto
{
    public int SkipCount { get; set; }
    /// <summary>
    /// This stub has no range checks and no 1000-item cap on MaxResultCount, unlike ABP's validated
    /// request DTO.
    /// </summary>
    public int MaxResultCount { get; set; } = 10;
    public string Sorting { get; set; }
}

public class ListResultDto<T>
{
    public IReadOnlyList<T> Items { get; set; }
}

public class PagedResultDto<T> : ListResultDto<T>
{
    public long TotalCount { get; set; }
}
