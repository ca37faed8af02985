/*
 * ISettings reads setting items for a list of keys, writes a list of items, and returns
 * PossibleValues for a single key.
 */
using System.Collections.Generic;

using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Ipc2.Logging;

namespace Ixvera.IFace.Pmmi
{
	public interface ISettings
	{
		List<SettingItem> GetSetting(List<string> keys);

		void SetSetting(List<SettingItem> items);

		PossibleValues GetPossibleValues(string key);
	} // interface ISettings

} // namespace Ixvera.IFace.Pmmi
