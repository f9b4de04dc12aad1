/*
 * Exposes the mixing-pile client service over HTTP by passing each action straight to an injected
 * implementation of the same interface. The class adds only routes, HTTP verbs and access
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvotia.Ics.MixingPile.Clients.Dtos;
using Zalvotia.Ics.MixingPile.Records.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Auditing;

namespace Zalvotia.Ics.MixingPile.Clients
{
    //客户端连接
    [RemoteService(true, Name = "mixingPile")]
    [Route("/api/ics/mixing-pile/clients/client")]
    public class MixingPileClientController : MixingPileController, IMixingPileClientAppService
    {
        /// <summary>
        /// Every action delegates to this instance, and the controller holds no logic of its own.
        /// </summary>
        private readonly IMixingPileClientAppService _service;

        public MixingPileClientController(IMixingPileClientAppService service)
        {
            this._service = service;
        }

        /// <summary>
        /// 设置设备状态
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [HttpPost]
        [AllowAnonymous]
        [Route("set-equipment-status")]
        public virtual async Task SetEquipmentStatusAsync(EquipmentStatusParams input)
        {
            // Of the actions here, only this one carries AllowAnonymous, so it accepts calls
            // without a signed-in user.
            await this._service.SetEquipmentStatusAsync(input);
        }

        [Route("")]
        [HttpPost]
        public virtual Task<MixingPileClientDto> CreateAsync(CreateUpdateMixingPileClientDto input)
        {
            return this._service.CreateAsync(input);
        }

        /// <summary>
        /// The id comes from the URL segment and the new values come from the request body.
        /// </summary>
        [Route("{id}")]
        [HttpPut]

        public virtual Task<MixingPileClientDto> UpdateAsync(Guid id, CreateUpdateMixingPileClientDto input)
        {
            return this._service.UpdateAsync(id, input);
        }

        [Route("{id}")]
        [HttpDelete]
        public virtual Task DeleteAsync(Guid id)
        {
            return this._service.DeleteAsync(id);
        }

        [Route("{id}")]
        [HttpGet]
        public virtual Task<MixingPileClientDto> GetAsync(Guid id)
        {
            return this._service.GetAsync(id);
        }

        /// <summary>
        /// "list" returns every client without paging, while a GET on the empty route returns one
        /// page shaped by PagedAndSortedResultRequestDto.
        /// </summary>
        [Route("list")]
        [HttpGet]
        public virtual Task<ListResultDto<MixingPileClientDto>> GetAllListAsync()
        {
            return this._service.GetAllListAsync();
        }

        [Route("")]
        [HttpGet]
        public Task<PagedResultDto<MixingPileClientDto>> GetListAsync(PagedAndSortedResultRequestDto input)
        {
            return this._service.GetListAsync(input);
        }

        /// <summary>
        /// 查询未绑定的客户端【监控页面·设备管理】
        /// </summary>
        /// <returns></returns>
        [Route("no-line-clients")]
        [HttpGet]
        public virtual Task<List<MixingPileClientRealDto>> GetRealTimeClientsAsync()
        {
            // The route name speaks of clients not yet bound, and the method and DTO names speak
            // of real-time clients; which clients qualify is decided by the service.
            return this._service.GetRealTimeClientsAsync();
        }
    }
}
