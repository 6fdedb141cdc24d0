/*
 * Platform contract for letting the user pick a file, returned asynchronously as FileData.
 */
using System.Threading.Tasks;
using RenvaLix.Entities;

namespace RenvaLix.Interfaces
{
	public interface IFilePicker
	{
		Task<FileData> PickFile();
	}
}
