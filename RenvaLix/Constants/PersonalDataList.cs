/*
 * Holds picker data shared across the process: the size lists are plain strings and the rest are
 * PickerItem lists. Every list starts empty and nothing here fills it, so the contents depend on
 * whatever code adds to them. The fields are public and not readonly, so any code can also swap a
 * list out.
 */
using System.Collections.Generic;
using RenvaLix.Entities;
using RenvaLix.Helpers;
using Xamarin.Forms;

namespace RenvaLix.Constants
{
	public static class PersonalDataList
	{
		public static List<string> listShirtSize = new List<string> () ;
		public static List<string> listShoeSize = new List<string> ();
		public static List<string> listPantSize = new List<string> ();  
		public static List<PickerItem> listReligion = new List<PickerItem> ();
		public static List<PickerItem> listSocialMedia = new List<PickerItem> ();
		public static List<PickerItem> listLanguage = new List<PickerItem> ();
		public static List<PickerItem> listMaritalStatus = new List<PickerItem> ();
		public static List<PickerItem> listCountry = new List<PickerItem> ();
		public static List<PickerItem> listProvince = new List<PickerItem> ();
		/// <summary>
		/// City, Kecamatan and Kelurahan come in two parallel sets, suffixed 1 and 2, each kept as
		/// its own list.
		/// </summary>
		public static List<PickerItem> listCity1 = new List<PickerItem> ();
		public static List<PickerItem> listKecamatan1 = new List<PickerItem> ();
		public static List<PickerItem> listKelurahan1 = new List<PickerItem> ();
		public static List<PickerItem> listCity2 = new List<PickerItem> ();
		public static List<PickerItem> listKecamatan2 = new List<PickerItem> ();
		public static List<PickerItem> listKelurahan2 = new List<PickerItem> ();
		public static List<PickerItem> listDocumentType = new List<PickerItem> ();
		public static List<PickerItem> listSexType = new List<PickerItem> ();
		public static List<PickerItem> listHouseType = new List<PickerItem> ();
	}
}
