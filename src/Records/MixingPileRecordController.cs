/*
 * Serves pile operation records over HTTP. Queries, paged and warning lists, dashboard figures,
 * Excel exports, project settings and remarks go unchanged to IMixingPileRecordAppService. Two
 * upload routes accept anonymous device data: finished records go to the record service, and raw
 * real-time readings are deserialized here and passed to IPileRealTimeDataAppService. The
 * pl-import action saves one uploaded spreadsheet to a temporary file. The private NPOI helpers
 * then read it back row by row into generation requests with synthesized start times and speeds,
 * and return them without saving anything.
 */
using Zalvotia.Ics.MixingPile.Dto;
using Zalvotia.Ics.MixingPile.FileManage;
using Zalvotia.Ics.MixingPile.Records.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Auditing;
using Volo.Abp.AspNetCore.Mvc;
using Volo.Abp.BlobStoring;
using Volo.Abp.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Zalvotia.Ics.MixingPile.Records;

[RemoteService(Name = "mixingPile")]
[Route("/api/ics/mixing-pile/records/record")]
public class MixingPileRecordController : MixingPileController, IMixingPileRecordAppService
{
    private readonly IMixingPileRecordAppService _service;

    /// <summary>
    /// Separate service for real-time pile readings; only AddPileRealTimeData calls it.
    /// </summary>
    private readonly IPileRealTimeDataAppService _pileRealTimeDataService;

    /// <summary>
    /// Used only to turn the raw real-time request body into a CreatePileRealTimeDataDto.
    /// </summary>
    private readonly IJsonSerializer _jsonSerializer;

    public MixingPileRecordController(IMixingPileRecordAppService service, IPileRealTimeDataAppService pileRealTimeDataService, IJsonSerializer jsonSerializer)
    {
        _service = service;
        _pileRealTimeDataService = pileRealTimeDataService;
        _jsonSerializer = jsonSerializer;
    }

    /// <summary>
    /// 根据ID获取桩数据(页面)
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("{id}")]
    public virtual Task<MixingPileRecordDto> GetAsync(Guid id)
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
    public virtual Task<PagedResultDto<MixingPileRecordDto>> GetListAsync(MixingPileRecordGetListInput input)
    {
        return _service.GetListAsync(input);
    }


    /// <summary>
    /// 桩数据Excel导出(页面)
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("mixing-pile-records-to-excel")]
    public virtual Task<FileInfoModel> GetMixingPileRecordsToExcel(MixingPileRecordGetListInput input)
    {
        return _service.GetMixingPileRecordsToExcel(input);
    }

    /// <summary>
    /// 查询总计信息
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("query-total-info")]
    public virtual Task<DayTotalInfo> QueryTotalInfo([FromBody] MixingPileRecordGetListInput input)
    {
        // Unlike the other list and export actions, this reads its MixingPileRecordGetListInput
        // from a JSON body on POST. Clients must therefore send the same filter shape as JSON here
        // instead of as request parameters.
        return _service.QueryTotalInfo(input);
    }


    /// <summary>
    /// (全部操作人员)桩数据 日统计报表Excel导出(页面)
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("mixing-pile-records-day-report-to-excel")]
    public virtual Task<FileInfoModel> GetMixingPileRecordsDayReportToExcel(MixingPileRecordGetListInput input)
    {
        return _service.GetMixingPileRecordsDayReportToExcel(input);
    }

    /// <summary>
    /// (按设备号)桩数据 日统计报表Excel导出(页面)
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("mixing-pile-records-day-device-report-to-excel")]
    public virtual Task<FileInfoModel> GetMixingPileRecordsDayDeviceReportToExcel(MixingPileRecordGetListInput input)
    {
        return _service.GetMixingPileRecordsDayDeviceReportToExcel(input);
    }


    /// <summary>
    /// 警报作业列表(生成画面-预警页面)
    /// </summary>
    /// <returns></returns>
    [HttpGet]
    [Route("warning-list")]
    public virtual Task<PagedResultDto<MixingPileRecordDto>> GetWarningListAsync(MixingPileRecordGetWarningListInput input)
    {
        return _service.GetWarningListAsync(input);
    }


    /// <summary>
    /// 仪表盘
    /// </summary>
    /// <returns></returns>
    [HttpGet]
    [Route("dashboard-datas")]
    public virtual Task<DashboardDataDto> GetDashboardDatas()
    {
        return _service.GetDashboardDatas();
    }


    /// <summary>
    /// 仪表盘列表
    /// </summary>
    /// <returns></returns>
    [HttpGet]
    [Route("dashboard-list")]
    public virtual Task<PagedResultDto<DashboardListDto>> GetDashboardListAsync(MixingPileRecordGetListInput input)
    {
        return _service.GetDashboardListAsync(input);
    }


    /// <summary>
    /// 运行器作业数据上传
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    [AllowAnonymous]
    [HttpPost]
    [Route("add-mixingPile-record")]
    public virtual async Task AddMixingPileRecord([FromBody] MixingPileRecordParams input)
    {
        await _service.AddMixingPileRecord(input);
    }




    /// <summary>
    /// 上传实时数据
    /// </summary>
    /// <returns></returns>
    [AllowAnonymous]
    [DisableAuditing]
    [HttpPost]
    [Route("add-pileRealTimeData")]
    public virtual async Task AddPileRealTimeData()
    {
        // The body is read as raw text and deserialized with ABP's IJsonSerializer instead of
        // model binding, so no binding or validation runs first. Disposing the StreamReader also
        // disposes Request.Body, so the body cannot be read again later in this action.
        string body = string.Empty;
        using (var reader = new StreamReader(this.Request.Body))
        {
            body = await reader.ReadToEndAsync();
        }
        var dto = _jsonSerializer.Deserialize<CreatePileRealTimeDataDto>(body);
        await _pileRealTimeDataService.CreateAsync(dto);


    }




    /// <summary>
    /// 设置参数
    /// </summary>
    /// <returns></returns>

    [HttpGet]
    [Route("projectInfo")]
    public virtual async Task<ProjectInfoDto> GetPorjectInfoAsync()
    {
        return await _service.GetPorjectInfoAsync();
    }

    /// <summary>
    /// 设置参数
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>

    [HttpGet]
    [Route("updateProjectInfo")]
    public virtual async Task UpdateAsync(ProjectInfoDto input)
    {
        await _service.UpdateAsync(input);
    }


    /// <summary>
    /// 修改备注
    /// </summary>
    /// <param name="updateRecordReMarkDto"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("setRecordRemark")]
    public virtual async Task SetRecordRemarkAsync(UpdateRecordReMarkDto updateRecordReMarkDto)
    {
        await _service.SetRecordRemarkAsync(updateRecordReMarkDto);
    }

    /// <summary>
    /// 生成桩数据
    /// </summary>
    /// <param name="generateRecordsDto"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("generateRecords")]
    public virtual async Task GenerateRecordsAsync(GenerateRecordsDto generateRecordsDto)
    {
        await _service.GenerateRecordsAsync(generateRecordsDto);
    }


    /// <summary>
    /// 导入清单数量
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("import-item")]
    public virtual Task<string> ImportItemAsync(GenerateRecordDto input)
    {
        return _service.ImportItemAsync(input);
    }

    /// <summary>
    /// 导入生产令
    /// </summary>
    /// <returns></returns>
    [Authorize]
    [HttpPost]
    [Route("pl-import")]
    public virtual async Task<List<GenerateRecordDto>> PLImportAsync()
    {
        // Only the first uploaded form file is used and any others are ignored. A request with no
        // file is rejected before anything touches the disk.
        if (Request.Form.Files.Count < 1)
        {
            throw new UserFriendlyException("file==null");
        }
        var file = this.Request.Form.Files[0];
        if (string.IsNullOrEmpty(file.FileName))
        {
            throw new UserFriendlyException("file.FileName==null");
        }

        // Only a name without an extension is rejected here. The real workbook format is detected
        // later by NPOI from the file content, so an unsupported file fails during parsing
        // instead.
        string extension = Path.GetExtension(file.FileName)?.ToLower();
        if (string.IsNullOrEmpty(extension))
        {
            throw new UserFriendlyException("文件无法识别！");
        }

        //文件路径

        var path = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + "temp" + Path.DirectorySeparatorChar + "MixingPile" +
                   Path.DirectorySeparatorChar + "PLImport" + Path.DirectorySeparatorChar;
        // Uploads are stored under temp/MixingPile/PLImport in the process's current directory,
        // and the folder is created on first use.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // A fresh GUID name keeps concurrent uploads that share an original file name from
        // overwriting each other.
        string filename = $"{Guid.NewGuid()}.{extension}";

        string filePath = path + filename;
        // The write stream is closed before parsing because GetExcelData reopens the file by path.
        using (var stream = new FileStream(filePath, FileMode.Create))
        {
            await file.CopyToAsync(stream);
        }

        return GetExcelData(filePath);
    }


    private List<GenerateRecordDto> GetExcelData(string file)
    {
        // DeleteOnClose removes the temporary upload when this using block disposes the stream,
        // whether parsing succeeds or throws.
        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose))
        {
            var workbook = NPOI.SS.UserModel.WorkbookFactory.Create(fs); //判断excel文件的格式
            NPOI.SS.UserModel.ISheet sheet = workbook.GetSheetAt(0);

            NPOI.SS.UserModel.IRow headerRow = sheet.GetRow(0);
            int rowStart = 1; //Sheet中数据的开始行
            int rowEnd = sheet.LastRowNum; //获得Sheet中最后的一行索引
            int cellCount = headerRow.LastCellNum; //获得Sheet中最后一列的索引

            var random = new Random(); //产生一个随机数

            // Latest start time handed out so far. Starting at MinValue means the first row with a
            // real date always takes the ground-time branch.
            DateTime maxStartTime = DateTime.MinValue;

            List<GenerateRecordDto> list = new List<GenerateRecordDto>();
            for (int i = rowStart; i <= rowEnd; i++)
            {
                Logger.LogInformation("[{0}]", i);
                NPOI.SS.UserModel.IRow row = sheet.GetRow(i);
                // Missing rows, and rows with an empty code in column A, are skipped without using
                // up a start time.
                if (row == null)
                {
                    continue;
                }

                string code = GetCellString(row, 0);
                if (string.IsNullOrEmpty(code))
                {
                    continue;
                }

                // A missing cell, a non-date numeric cell or unparseable text gives
                // DateTime.MinValue. That is never later than maxStartTime, so such rows fall into
                // the chained branch.
                DateTime inGroundOringal = GetCellDateTime(row, 8);

                DateTime startTime;
                // Example: ground time 08:00 with maxStartTime 06:00 gives 15:00 plus 0 to 19
                // minutes, then 0 to 58 seconds, say 15:12:40. A next row with ground time 08:00
                // is not later than 15:12:40, so it starts 30 to 59 minutes after it and gains
                // another 0 to 58 seconds.
                if (inGroundOringal > maxStartTime)
                {
                    startTime = inGroundOringal.AddHours(7);
                    startTime = startTime.AddMinutes(random.Next(0, 20));
                    maxStartTime = startTime.AddSeconds(random.Next(0, 59));
                }
                else
                {
                    startTime = maxStartTime.AddMinutes(random.Next(30, 60));
                    maxStartTime = startTime.AddSeconds(random.Next(0, 59));
                }

                var model = GetRecordDto(row);
                // The pile number joins the column A code to column B read as an integer; for
                // example, code A12 and 3.0 give A12-3.
                model.ConstructionStakeNum = code + "-" + GetInt(row, 1);
                // The stored start is maxStartTime, which includes the random seconds, not the
                // minute-level startTime.
                model.StartTime = maxStartTime;

                list.Add(model);


                // Column C is the leftover pile's own number. Blank, 0 or negative adds nothing,
                // while 7 with code A12 adds A12-7 with the same row's design values and the same
                // start time.
                int inLeftOvers = GetInt(row, 2);
                if (inLeftOvers > 0)//可能有余桩
                {
                    var leftOverModel = GetRecordDto(row);
                    leftOverModel.ConstructionStakeNum = code + "-" + inLeftOvers;
                    leftOverModel.StartTime = model.StartTime;

                    list.Add(leftOverModel);
                }
            }

            workbook.Close();
            return list;
        }
    }


    /// <summary>
    /// Each call draws its own speeds, so a row and its leftover can get different sink and lift
    /// speeds.
    /// </summary>
    private GenerateRecordDto GetRecordDto(NPOI.SS.UserModel.IRow row)
    {
        // Design values come from columns D to H, with the diameter fixed at 500. For column F the
        // kg/m text is stripped and PadLeft turns an empty result into "0", so a missing cell
        // gives 0 and "65kg/m" gives 65.
        var retVal = new GenerateRecordDto()
        {
            DesignStakeLong = GetFloat(row, 3),
            AirMixDepth = GetFloat(row, 4),
            DesignMAsh = Convert.ToSingle(GetCellString(row, 5)?.Replace("kg/m", "").PadLeft(1, '0')),
            RepeatNumber = GetInt(row, 6),
            ConstructionStakeLong = GetFloat(row, 7),
            DesignStakeDiam = 500,
            WaterAshRatio = 0.55f//默认0.55
        };
        var random = new Random(); //产生一个随机数

        // Random.Next excludes its upper bound, so both speeds fall in 100 to 159.
        retVal.DownSpeed = random.Next(100, 160);//下沉(速度/次数)
        retVal.UpSpeed = random.Next(100, 160); //提升(速度/次数)
        return retVal;
    }

    #region NPOI获取


    /// <summary>
    /// Returns an empty string for a missing cell. Numeric cells go through double.ToString, so 3.0
    /// comes back as "3"; every other cell type is read as StringCellValue.
    /// </summary>
    private string? GetCellString(NPOI.SS.UserModel.IRow? row, int cellnum)
    {
        var cell = row.GetCell(cellnum);
        if (cell == null)
        {
            return "";
        }

        if (cell.CellType == NPOI.SS.UserModel.CellType.Numeric)
        {
            return cell.NumericCellValue.ToString();
        }

        return cell.StringCellValue;
    }


    /// <summary>
    /// Only a date-formatted numeric cell or text that DateTime.TryParse accepts yields a real
    /// date. A failed parse leaves time at its default, DateTime.MinValue.
    /// </summary>
    private DateTime GetCellDateTime(NPOI.SS.UserModel.IRow? row, int cellnum)
    {
        var cell = row.GetCell(cellnum);

        if (cell == null)
        {
            return DateTime.MinValue;
        }

        if (cell.CellType == NPOI.SS.UserModel.CellType.Numeric)
        {
            if (NPOI.SS.UserModel.DateUtil.IsCellDateFormatted(cell))
            {
                return cell.DateCellValue.Value;
            }

            return DateTime.MinValue;
        }


        DateTime.TryParse(cell.StringCellValue, out var time);
        return time;
    }


    private double GetNumeric(NPOI.SS.UserModel.IRow? row, int cellnum)
    {
        var cell = row.GetCell(cellnum);
        if (cell == null)
        {
            return 0;
        }

        switch (cell.CellType)
        {
            case NPOI.SS.UserModel.CellType.Blank:
                return 0;
            case NPOI.SS.UserModel.CellType.Numeric:
            case NPOI.SS.UserModel.CellType.Formula:
                return cell.NumericCellValue;
            case NPOI.SS.UserModel.CellType.String:
                if (cell.StringCellValue == "")
                {
                    return 0;
                }


                return Convert.ToDouble(cell.StringCellValue);
            default:
                throw new UserFriendlyException($"CellType={cell.CellType}");
        }
    }


    /// <summary>
    /// The cast truncates toward zero, so 3.9 gives 3 and -1.5 gives -1.
    /// </summary>
    private int GetInt(NPOI.SS.UserModel.IRow? row, int cellnum)
    {
        return (int)GetNumeric(row, cellnum);
    }


    /// <summary>
    /// Narrowing to float keeps only about seven significant digits of the cell's double value.
    /// </summary>
    private float GetFloat(NPOI.SS.UserModel.IRow? row, int cellnum)
    {
        return (float)GetNumeric(row, cellnum);
    }

    #endregion


}
