/*
 * Holds one registered component with its setup data, its context and its item type, all fixed at
 * construction; TacController stores these as table values and reads them during lookup, install
 * and removal.
 */
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime
{
	/// <summary>
	/// Register item and its context to be activated.
	/// </summary>
	internal class TacItemDescriptor
	{
		/// <summary>
		/// AppRoot and SysItem select the install pass; Unspecified items are never installed by
		/// the phased run.
		/// </summary>
		internal enum ItemType {AppRoot, SysItem, Unspecified}
		private readonly object _tacItem;
		private readonly object _initData;
		private readonly TacContext _tacContext;
		private readonly ItemType _itemType;

		internal TacItemDescriptor(object tacItem, object initData, 
			TacContext tacContext, ItemType type)
		{
			_tacItem = tacItem;
			_initData = initData;
			_tacContext = tacContext;
			_itemType = type;
		}
        
		internal object Item
		{
			get
			{
				return _tacItem;
			}
		}

		internal object InitData
		{
			get
			{
				return _initData;
			}
		}

		internal ItemType Type
		{
			get
			{
				return _itemType;
			}

		}


		internal TacContext Context
		{
			get
			{
				return _tacContext;
			}
		}
	}
}
