/*
 * Models a workflow state drawn as a node on a grid, and a user's set of selected option ids.
 * StateGraph extends StateDoc with a position snapped to a 25-unit grid, two option collections
 * and an open flag, and each setter raises a change notification. Its constructors take state
 * fields from a StateDoc or from arguments and turn each CheckedOption into an unselected,
 * unchanged PermissionsGraph. UserOptions keeps countId in step with optionsId and round-trips the
 * user's id, node, person type and ids through a count-prefixed binary record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using Velvotra.Serialization;
using System.Xml.Serialization;

namespace Velvotra.Messages.Entities.GraphStatus
{
    public class StateGraph : StateDoc, INotifyPropertyChanged
    {

        private double _x;

        private double _y;
        
        private ObservableCollection<PermissionsGraph> _listOption;

        private ObservableCollection<PermissionsGraph> _listOptionUser;

        private bool _isOpenListOptions;

        public double X
        {
            get { return _x; }
          

            set
            {
                
                // Snaps to a multiple of 25 with Math.Round's default banker's rounding: 37.5
                // gives 1.5 and becomes 50, and 62.5 gives 2.5, which rounds to even 2, so it also
                // becomes 50.
                _x = Math.Round(value / 25) * 25;
                OnPropertyChanged("X");

            }
        }

        public double Y
        {
            get { return _y; }

            set
            {
              
                // Same 25-unit snapping as X, so 110 gives 4.4, rounds to 4 and is stored as 100.
                _y = Math.Round(value/25 )* 25; ;

                OnPropertyChanged("Y");

            }
        }

        
        public ObservableCollection<PermissionsGraph> listOption
        {
            get{ return _listOption; }
            set
            {
                _listOption = value;
                OnPropertyChanged("listOption");
            }
        }

        public ObservableCollection<PermissionsGraph> listOptionUser
        {
            get{ return _listOptionUser;}
            set
            {
                _listOptionUser = value; 
                OnPropertyChanged("listOptionUser");
            }
        }

        public bool isOpenListOptions
        {
            get { return _isOpenListOptions; }

            set
            {
                _isOpenListOptions = value;
                OnPropertyChanged("isOpenListOptions");
            }
        }


        

        public StateGraph()
        {
            isOpenListOptions = false;
            listOption = new ObservableCollection<PermissionsGraph>();
            listOptionUser = new ObservableCollection<PermissionsGraph>();
        }


        /// <summary>
        /// Copies only the name, display name, change state and presence flag; X and Y stay 0 and
        /// both option lists start empty.
        /// </summary>
        public StateGraph(StateDoc item)
        {
            isOpenListOptions = false;
            node = item.node;
            nodeRu = item.nodeRu;
            
            stateChange = item.stateChange;
            isHave = item.isHave;

            listOption = new ObservableCollection<PermissionsGraph>();
            listOptionUser = new ObservableCollection<PermissionsGraph>();

        }

        public StateGraph(StateDoc item, List<CheckedOption> listOpt)
        {
            isOpenListOptions = false;
            node = item.node;
            nodeRu = item.nodeRu;

            stateChange = item.stateChange;
            isHave = item.isHave;

            listOptionUser = new ObservableCollection<PermissionsGraph>();
            listOption = new ObservableCollection<PermissionsGraph>();
            // Every supplied option becomes an unselected PermissionsGraph marked Unchanged, while
            // listOptionUser stays empty.
            foreach (var itemChekOpt in listOpt)
            {
                listOption.Add(new PermissionsGraph { name = itemChekOpt.name, change = DataRowState.Unchanged, isSelect = false });
            }

        }


        public StateGraph(string name, string nameRu,List<CheckedOption> listOpt, DataRowState act = DataRowState.Added)
        {
            isOpenListOptions = false;
            node = name;
            nodeRu = nameRu;

            X = 75;
            Y = 100;
            stateChange = act;

            
            listOptionUser = new ObservableCollection<PermissionsGraph>();

            listOption = new ObservableCollection<PermissionsGraph>();
            foreach(var itemChekOpt in listOpt)
            {
                listOption.Add(new PermissionsGraph { name = itemChekOpt.name,change = DataRowState.Unchanged, isSelect = false });
            }
        }

        public StateGraph(string name, string nameRu, List<CheckedOption> listOpt,int x, int y, DataRowState act = DataRowState.Added)
        {
            isOpenListOptions = false;
            node = name;
            nodeRu = nameRu;

            // Coordinates pass through the snapping setters, so 80 and 130 are stored as 75 and
            // 125.
            X = x;
            Y = y;
            stateChange = act;

            listOptionUser = new ObservableCollection<PermissionsGraph>();

            listOption = new ObservableCollection<PermissionsGraph>();
            foreach (var itemChekOpt in listOpt)
            {
                listOption.Add(new PermissionsGraph { name = itemChekOpt.name, change = DataRowState.Unchanged, isSelect = false });
            }
        }
    }


    /// <summary>
    /// Pairs a user with chosen option ids; countId mirrors the list length for the binary format.
    /// </summary>
    public class UserOptions : ISerializable
    {
        private UserDoc _user;

        private int _countId;

        private List<int> _optionsId;

        public UserDoc user
        {
            get { return _user; }

            set
            {
                _user = value;
            }
        }

        public int countId
        {
            get { return _countId; }

            set
            {
                _countId = value;
            }
        }


        public List<int> optionsId
        {
            get { return _optionsId; }

            set
            {
                _optionsId = value;
                // Assigning the list resets countId to its length, and assigning null throws
                // because Count() needs a source.
                _countId = _optionsId.Count();
            }
        }


        /// <summary>
        /// Builds a new UserDoc and copies the ids into a fresh list, so later edits to the source
        /// list do not reach this copy.
        /// </summary>
        public UserOptions(UserOptions item)
        {
            user = new UserDoc(item.user);

            optionsId = new List<int>();
            foreach (int el in item.optionsId)
            {
                optionsId.Add(el);
            }
        }

        public UserOptions()
        {
            user = new UserDoc();

            optionsId = new List<int>();
        }

        public UserOptions(Stream stream)
        {
           
            user = new UserDoc();

            optionsId = new List<int>();

            var reader = new BinaryReader(stream);


            this._user.id = reader.ReadString();
            this._user.node = reader.ReadString();
            this._user.person = (PersonType)reader.ReadInt32();
            // The count goes straight into the field and the ids into the backing list, so no
            // setter resets countId while the loop reads that many values.
            this._countId = reader.ReadInt32();

            for (int i = 0; i < countId; i++)
            {
                _optionsId.Add(reader.ReadInt32());
            }

        }

        public void Write(Stream stream)
        {
            // Recomputes the count just before writing, so the prefix matches the number of ids
            // that follow.
            countId = optionsId.Count();

            var writer = new BinaryWriter(stream);

           
            // Order must match the stream constructor: id, node, person as Int32, count, then each
            // id as Int32.
            writer.Write(this._user.id);
            writer.Write(this._user.node);
            writer.Write((int)this._user.person);
            writer.Write(this._countId);

            foreach (int value in optionsId)
            {
                writer.Write(value);
            }

        }

    }

}
