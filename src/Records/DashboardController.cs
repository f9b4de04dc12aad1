/*
 * Exposes the dashboard project-info lookup over HTTP under the mixingPile remote service name,
 * forwarding the call unchanged to the injected IDashboardAppService.
 */
using Zalvotia.Ics.MixingPile.Records.Dtos;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.AspNetCore.Mvc;
using Volo.Abp.BlobStoring;

namespace Zalvotia.Ics.MixingPile.Records;

[RemoteService(Name = "mixingPile")]
[Route("/api/ics/mixing-pile/records/dashboard")]
public class DashboardController : MixingPileController, IDashboardAppService
{
    private readonly IDashboardAppService _service;

    public DashboardController(IDashboardAppService service)
    {
        _service = service;
    }

    /// <summary>
    /// 首页-获取项目信息
    /// </summary>
    /// <returns></returns>
    [HttpGet]
    [Route("project-info")]
    public Task<ProjectInfo> GetProjectInfoAsync()
    {
        // The controller adds no logic, so GET /api/ics/mixing-pile/records/dashboard/project-info
        // returns exactly what the service produces, errors included.
        return _service.GetProjectInfoAsync();
    }

}
