/*
 * HTTP front for pile detail data: a lookup by id, a paged listing, the full list for one record,
 * and two Excel exports for one record. Each action passes its argument to the injected
 * IMixingPileDetailAppService and returns that task unchanged. Results, paging, file contents and
 * errors are all decided by the service.
 */
using Zalvotia.Ics.MixingPile.FileManage;
using Zalvotia.Ics.MixingPile.Records.Dtos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.AspNetCore.Mvc;

namespace Zalvotia.Ics.MixingPile.Records;

[RemoteService(Name = "mixingPile")]
[Route("/api/ics/mixing-pile/records/detail")]
public class MixingPileDetailController : MixingPileController, IMixingPileDetailAppService
{
    private readonly IMixingPileDetailAppService _service;

    public MixingPileDetailController(IMixingPileDetailAppService service)
    {
        _service = service;
    }


    /// <summary>
    /// 根据ID获取桩数据(页面)
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("{id}")]
    public virtual Task<MixingPileDetailDto> GetAsync(Guid id)
    {
        return _service.GetAsync(id);
    }


    /// <summary>
    /// 桩数据列表(页面)
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("")]
    public virtual Task<PagedResultDto<MixingPileDetailDto>> GetListAsync(PagedAndSortedResultRequestDto input)
    {
        // Paging and sorting arrive in a PagedAndSortedResultRequestDto on this GET; when a
        // request leaves them out, the DTO's own defaults apply, such as ABP's default page size.
        return _service.GetListAsync(input);
    }


    /// <summary>
    /// 根据作业ID获取桩数据(自动生成的)
    /// </summary>
    /// <param name="recordId"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("list/{recordId}")]
    public virtual Task<MixingPileDetailAllDto> GetAllListAsync(Guid recordId)
    {
        // The record id comes from the route segment after list/, so a value that is not a GUID
        // fails to bind before the service is reached.
        return _service.GetAllListAsync(recordId);
    }


    /// <summary>
    /// 根据作业ID导出桩数据Excel
    /// </summary>
    /// <param name="recordId"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("mixing-pile-details-to-excel/{recordId}")]
    public virtual Task<FileInfoModel> GetMixingPileDetailsToExcel(Guid recordId)
    {
        // Both Excel actions return the FileInfoModel built by the service rather than a file
        // stream, so the response body is that model and not the workbook bytes.
        return _service.GetMixingPileDetailsToExcel(recordId);
    }

    /// <summary>
    /// 作业分析
    /// </summary>
    /// <param name="recordId"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("mixing-pile-detail-reports-to-excel/{recordId}")]
    public virtual Task<FileInfoModel> GetMixingPileDetailReportsToExcel(Guid recordId)
    {
        return _service.GetMixingPileDetailReportsToExcel(recordId);
    }


}
