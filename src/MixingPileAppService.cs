/*
 * Base class for the application services. It holds the shared DbContext and an optional temp blob
 * container, and it offers three helpers: a key lookup that throws a user-facing error, a count
 * plus a sorted page, and an Excel export into the temp container. MixingPileClientAppService
 * passes no container, so the export would dereference null there.
 */
using System.Linq.Dynamic.Core;
using Mapster;
using Microsoft.EntityFrameworkCore;
using NPOI.XSSF.UserModel;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.BlobStoring;
using Zalvotia.Ics.MixingPile.EntityFrameworkCore;
using Zalvotia.Ics.MixingPile.FileManage;

namespace Zalvotia.Ics.MixingPile;

public abstract class MixingPileAppService : ApplicationService
{
    protected MixingPileDbContext DbContext { get; }

    protected IBlobContainer<TempFileSystemBlobContainer> TempBlobContainer { get; }

    protected MixingPileAppService(MixingPileDbContext dbContext, IBlobContainer<TempFileSystemBlobContainer> tempBlobContainer = null)
    {
        DbContext = dbContext;
        TempBlobContainer = tempBlobContainer;
    }

    protected async Task<TEntity> GetEntityAsync<TEntity>(Guid id) where TEntity : class
    {
        // FindAsync first checks entities the context already tracks, then queries by key. A
        // missing row becomes a UserFriendlyException, which the MVC filter returns as status 403.
        return await DbContext.FindAsync<TEntity>(id) ?? throw new UserFriendlyException($"未找到数据：{typeof(TEntity).Name} {id}");
    }

    protected static async Task<PagedResultDto<TDto>> GetPagedListAsync<TEntity, TDto>(IQueryable<TEntity> query, PagedAndSortedResultRequestDto input, string defaultSorting)
    {
        // The count and the page run as two queries on the same filter. Sorting is a Dynamic LINQ
        // string such as "StartTime desc"; a blank value falls back to defaultSorting, and an
        // unknown property makes the parse throw. PageBy skips SkipCount and then takes
        // MaxResultCount, so skip 20 with take 10 gives rows 21 to 30.
        return new PagedResultDto<TDto>
        {
            TotalCount = await query.CountAsync(),
            Items = await query.OrderBy(string.IsNullOrWhiteSpace(input.Sorting) ? defaultSorting : input.Sorting).PageBy(input.SkipCount, input.MaxResultCount).ProjectToType<TDto>().ToListAsync()
        };
    }

    // Every Excel export: a header row and a row per item, kept in the temp container until downloaded.
    protected async Task<FileInfoModel> ExportToExcelAsync(string fileName, string[] header, IEnumerable<object[]> rows)
    {
        var workbook = new XSSFWorkbook();
        var sheet = workbook.CreateSheet();
        var rowIndex = 0;
        // Prepend puts the header at row 0, so data starts at row 1.
        foreach (var values in rows.Prepend(header))
        {
            var row = sheet.CreateRow(rowIndex++);
            for (var i = 0; i < values.Length; i++)
            {
                // Only float and int become numeric cells, parsed back from their text, so 0.1f
                // becomes 0.1 rather than 0.100000001. Every other type is written as text, and
                // null gives a blank cell.
                if (values[i] is float or int)
                    row.CreateCell(i).SetCellValue(double.Parse(values[i].ToString()));
                else
                    row.CreateCell(i).SetCellValue(values[i]?.ToString());
            }
        }

        // The whole workbook is buffered in memory and stored under FileToken. The caller gets
        // only the model and fetches the bytes by that token.
        using var stream = new MemoryStream();
        workbook.Write(stream);
        var file = new FileInfoModel(fileName, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
        await TempBlobContainer.SaveAsync(file.FileToken, stream.ToArray());
        return file;
    }
}
