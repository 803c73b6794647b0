/*
 * Plain data for deployment state: a DeploymentState lists DeploymentData records, each with a
 * Guid id and an ordered list of DeploymentItem entries that pair a key with an object.
 * DeploymentInfo wraps one record. Because its constructor and Data are internal, outside code can
 * only append items.
 */
using System;
using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine
{
	public class DeploymentItem
	{
		public DeploymentItem()
		{}

		public DeploymentItem(string key, object data)
		{
			this.Key = key;
			this.Data = data;
		}

		public string Key
		{
			get;
			set;
		}

		public object Data
		{
			get;
			set;
		}
	}

	public class DeploymentData
	{
		private List<DeploymentItem> _data = new List<DeploymentItem>();

		public DeploymentData()
		{}

		public DeploymentData(Guid id)
		{
			this.Id = id;
		}

		public List<DeploymentItem> Data
		{
			get
			{
				return _data;
			}
		}

		public Guid Id
		{
			get;
			set;
		}
	}

	public class DeploymentState
	{
		public List<DeploymentData> Data
		{
			get
			{
				return _data;
			}
		}

		private List<DeploymentData> _data = new List<DeploymentData>();


		public DeploymentState()
		{ }
	}

	public class DeploymentInfo
	{
		internal DeploymentInfo(DeploymentData data)
		{
			this.Data = data;
		}

		internal DeploymentData Data
		{
			get;
			set;
		}

		/// <summary>
		/// Appends without checking keys, so a repeated key becomes a second item.
		/// </summary>
		public void AddItem(string key, object data)
		{
			Data.Data.Add(new DeploymentItem(key, data));
		}
	}
}
