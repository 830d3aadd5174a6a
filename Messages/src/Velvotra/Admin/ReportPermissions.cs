/*
 * Stores a yes/no permission for every pair of group and report as a bit matrix. The constructor
 * sorts both arrays by id and gives each group a row of psize ints, one bit per report. The
 * indexer finds each sorted index by binary search over the ids and remembers the last hit in the
 * lastgroup and lastreport fields. Unknown ids read as false, and setting them does nothing. Write
 * and the stream constructor carry psize, the groups, the reports and the bit array, in that
 * order.
 */
using System;
using System.Collections.Generic;
using Velvotra.Serialization;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Admin
{
    [DataContract]
    public class ReportPermissions : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name="_groups")]
        Group[] _groups;
        [DataMember(Name="_reports")]
        Report[] _reports;
        [DataMember(Name="_permissions")]
        int[] _permissions;
        /// <summary>
        /// The number of ints per group row: the report count rounded up to whole 32-bit words.
        /// </summary>
        [DataMember(Name="psize")]
        int psize;
        /// <summary>
        /// Together with lastgroup_idx, this caches the last group found by getGroupIndex. The
        /// indexer checks the cached pair against the array before using it.
        /// </summary>
        [DataMember(Name="lastgroup_id")]
        int lastgroup_id;
        [DataMember(Name="lastgroup_idx")]
        int lastgroup_idx;
        [DataMember(Name="lastreport_id")]
        int lastreport_id;
        [DataMember(Name="lastreport_idx")]
        int lastreport_idx;

        [DataMember(Name="Groups")]
        public Group[] Groups
        {
            get
            {
                return _groups;
            }
            private set
            {
            }
        }

        [DataMember(Name="Reports")]
        public Report[] Reports
        {
            get
            {
                return _reports;
            }
            private set
            {
            }
        }
        
        public ReportPermissions(Group[] groups, Report[] reports)
        {
            this._groups = groups;
            this._reports = reports;
            // Array.Sort reorders the caller's own arrays in place, because these fields hold the
            // same array objects. Binary search in the indexer needs the ids ascending.
            Array.Sort(_groups, new GroupComparer());
            Array.Sort(_reports, new ReportComparer());
            // With 70 reports, (70 + 31) / 32 gives 3 ints per row, and 3 groups then need 9 ints.
            // With 0 reports, psize is 0.
            psize = (reports.Length + 31) / 32;
            _permissions = new int[psize * _groups.Length];
        }
        
        
        public bool this[int groupId, int reportId] {
            get {
                int gindex, rindex;
                // The last index found is cached. The fields start at 0, so a cached index is used
                // only while it still holds the requested id.
                if(lastgroup_id == groupId && lastgroup_idx < _groups.Length && _groups[lastgroup_idx].id == groupId)
                    gindex = lastgroup_idx;
                else
                    gindex = getGroupIndex(groupId);
         	    if(gindex < 0)
					return false;
					
            	if(lastreport_id == reportId && lastreport_idx < _reports.Length && _reports[lastreport_idx].id == reportId) 
            		rindex = lastreport_idx;
            	else 
            		rindex = getReportIndex(reportId);
            	if(rindex < 0) 
            		return false;
        		// The bit for group index g and report index r is in int g*psize + r/32, at bit
        		// r%32. With psize 3, g = 1 and r = 40, that is int 4, bit 8.
        		int pind = rindex / 32;		
                return (_permissions[gindex * psize + pind] & (1 << (rindex % 32))) != 0;
            }
            set {
				int gindex, rindex;
				if(lastgroup_id == groupId && lastgroup_idx < _groups.Length && _groups[lastgroup_idx].id == groupId) gindex = lastgroup_idx;
				else gindex = getGroupIndex(groupId);		
				// An unknown group or report id makes the set return quietly, leaving the matrix
				// unchanged.
				if(gindex < 0) return;
				if(lastreport_id == reportId && lastreport_idx < _reports.Length && _reports[lastreport_idx].id == reportId) rindex = lastreport_idx;
				else rindex = getReportIndex(reportId);
				if(rindex < 0) return;
				
				int pind = rindex / 32;
				// OR sets the single bit and AND with the inverted mask clears it, so the other
				// reports packed into the same int keep their values.
				if(value)
					_permissions[gindex * psize + pind] |= 1 << (rindex % 32);
				else
					_permissions[gindex * psize + pind] &= ~(1 << (rindex % 32));
            }
        }
        
        /// <summary>
        /// A binary search over ids sorted in ascending order. It returns -1 when the id is absent
        /// and refreshes the cache on a hit. With duplicate ids, it returns whichever match it
        /// reaches first.
        /// </summary>
        private int getGroupIndex(int groupId) {
        	int f = 0, l = _groups.Length - 1, m;
        	while(f <= l) {
        		m = (f + l) / 2;
        		if(_groups[m].id < groupId) f = m + 1;
        		else if(_groups[m].id > groupId) l = m - 1;
        		else {
        			lastgroup_id = groupId;
        			lastgroup_idx = m;
        			return m;
        		}
        	}
        	return -1;
        }
        
        private int getReportIndex(int reportId) {
        	int f = 0, l = _reports.Length - 1, m;
        	while(f <= l) {
        		m = (f + l) / 2;
        		if(_reports[m].id < reportId) f = m + 1;
        		else if(_reports[m].id > reportId) l = m - 1;
        		else {
        			lastreport_id = reportId;
        			lastreport_idx = m;
        			return m;
        		}
        	}
        	return -1;
        }

        #region ISerializable Members

        /// <summary>
        /// The layout is psize, the group count with id and name per group, the report count with
        /// id, title and path per report, and then the bit array through Serializer. The arrays are
        /// written in their sorted order, and the lookup caches are not written.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(psize);
            writer.Write(_groups.Length);
            for (int i = 0; i < _groups.Length; i++)
            {
				writer.Write(_groups[i].id);
				writer.Write(_groups[i].name);
            }
			writer.Write(_reports.Length);
			for (int i = 0; i < _reports.Length; i++)
            {
				writer.Write(_reports[i].id);
				writer.Write(_reports[i].title);
				writer.Write(_reports[i].path);
            }
			Serializer.Serialize(_permissions, stream);
        }

        /// <summary>
        /// Reads in the same order as Write and does not sort again, so the index lookups depend on
        /// the writer having stored arrays sorted by id. The cache fields start at 0.
        /// </summary>
        public ReportPermissions(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            psize = reader.ReadInt32();
            int clength = reader.ReadInt32();
			if (clength < 0)
				throw new InvalidDataException("Negative group count in stream");
			List<Group> groups = new List<Group>();
			int rlength;
            for (int i = 0; i < clength; i++)
            {
            	Group group = new Group();
				group.id = reader.ReadInt32();
				group.name = reader.ReadString();
				groups.Add(group);
            }
			_groups = groups.ToArray();
			rlength = reader.ReadInt32();
			if (rlength < 0)
				throw new InvalidDataException("Negative report count in stream");
			List<Report> reports = new List<Report>();
			for (int i = 0; i < rlength; i++)
			{
            	Report report = new Report();
				report.id = reader.ReadInt32();
				report.title = reader.ReadString();
				report.path = reader.ReadString();
				reports.Add(report);
            }
			_reports = reports.ToArray();
			// Serializer.Deserialize returns an object that is cast here. The cast throws
			// InvalidCastException if the stream held anything other than an int array.
			_permissions = (int[])Serializer.Deserialize(stream);
        }

        #endregion
		
		/// <summary>
		/// CompareTo orders groups by name, while GroupComparer, which the constructor uses, orders
		/// them by id. Only the id order matters for the indexer.
		/// </summary>
		[DataContract]
		public struct Group : IComparable<Group>
		{
	        [DataMember(Name="id")]
			public int id;
	        [DataMember(Name="name")]
			public string name;

			public int CompareTo(Group other)
			{
				return name.CompareTo(other.name);
			}
		}
		
		public class GroupComparer : System.Collections.IComparer
		{
			public int Compare( Object x,  Object y)  
			{
				Group xg = (Group)x;
				Group yg = (Group)y;
				// The result is the difference of the ids, so a negative value means x comes
				// first. For example, ids 3 and 7 give -4.
				return xg.id - yg.id;
			}
		}

		public class ReportComparer : System.Collections.IComparer
		{
			public int Compare( Object x,  Object y)  
			{
				Report xr = (Report)x;
				Report yr = (Report)y;
				return xr.id - yr.id;
			}
		}
		
		[DataContract]
		public struct Report : IComparable<Report>
		{
	        [DataMember(Name="id")]
			public int id;
	        [DataMember(Name="title")]
			public string title;
	        [DataMember(Name="path")]
			public string path;

			/// <summary>
			/// Compares path and title joined into one string. Path "/a/" with title "B" compares
			/// as "/a/B".
			/// </summary>
			public int CompareTo(Report other)
			{
        		return (path + title).CompareTo(other.path + other.title);
			}
		}
    }
}
