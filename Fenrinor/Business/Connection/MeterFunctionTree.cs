using System;
using System.Collections.Generic;
using System.Collections;
using Fenrinor.Infra;
using Fenrinor.GenericDatabase.Data;
using NHibernate;
using Fenrinor.MeterDatabase;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.UserGroupDatabase;
using Fenrinor.Infra.UTEnums;



namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// Holds the meter function hierarchy under an unnamed top node whose children are the visible
    /// roots.
    /// </summary>
    public class MeterFunctionTree
    {
        private MeterFunctionTreeNode topNode = new MeterFunctionTreeNode();
        public MeterFunctionTree()
        {
        }

        #region properties
        public List<MeterFunctionTreeNode> Nodes
        {
            get
            {
                return topNode.Nodes;
            }
            set
            {
                topNode.Nodes = value;
            }
        }

        public MeterFunctionTreeNode TopNode
        {
            get { return topNode; }
        }
        #endregion
        public void SortAlphabeticalOnDefaultDescription()
        {
            TopNode.SortAlphabeticalOnDefaultDescription();
        }

    }

    /// <summary>
    /// This class is used to create the tree of MeterFunctionTreeNode
    /// It uses the ndhibernate named query getLinkedMeterObjectsFromMeterTypeDefaultDescription
    /// This queries the relation ship table for all MO and FUN's.
    /// Next it looks wether the FUN has any parent and wether or not the MO is in the group-access list,
    /// when both  checks return true then the FUN-MO relation will be added to the tree. 
    /// </summary>
    public class MeterFunctionTreeFactory
    {
        public event MeterFunctionTreeBuild OnMeterFunctionTreeBuild;

        public static MeterFunctionTreeFactory Instance
        {
            get { return Nested.MeterFunctionTreeFactory; }
        }
        public MeterObjectValueCache Cache
        {
            get { return cache; }
        }

        private MeterObjectValueCache cache = new MeterObjectValueCache();
        private MeterFunctionTree tree = new MeterFunctionTree();
        private ISession nhibernateUserGroupDatabaseSession;
        private ISession nhibernateMeterDatabaseSession;
        private string language;
        private string meterType;
        private string userGroupName;
        private readonly object buildLock = new object();

        MeterFunctionTreeFactory()
        {
            this.nhibernateMeterDatabaseSession = NHibernateSessionManager.Instance.GetSessionFrom("MeterDatabase");
            this.nhibernateUserGroupDatabaseSession = NHibernateSessionManager.Instance.GetSessionFrom("UserGroupDatabase");
        }

        static MeterFunctionTreeFactory()
        {
        }

        public void CreateMeterFunctionTree(string language, string meterType, string userGroupName)
        {
            if (string.IsNullOrEmpty(language))
                throw new ArgumentException("Argument must be conform ISO-639 and ISO-3166", "language");
            if (String.IsNullOrEmpty(meterType))
                throw new ArgumentException("Argument may not be null or empty", "meterType");
            if (String.IsNullOrEmpty(userGroupName))
                throw new ArgumentException("Argument may not be null or empty", "userGroupName");
            // The arguments are copied into the fields by the thread while it holds the build
            // lock, so builds run one at a time, each with its own arguments.
            // The tree is built on a new thread, so the event fires on that thread and data
            // errors are thrown there, not to the caller.
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                lock (buildLock)
                {
                    this.language = language;
                    this.meterType = meterType;
                    this.userGroupName = userGroupName;
                    CreateMeterFunctionTree();
                }
            });
            thread.Name = "CreateMeterFunctionTreeThread";
            thread.Start();
        }

        private void CreateMeterFunctionTree()
        {
            //Reset tree
            if (string.IsNullOrEmpty(language))
                throw new ArgumentException("Argument must be conform ISO-639 and ISO-3166", "language");
            if (String.IsNullOrEmpty(meterType))
                throw new ArgumentException("Argument may not be null or empty", "meterType");
            if (String.IsNullOrEmpty(userGroupName))
                throw new ArgumentException("Argument may not be null or empty", "userGroupName");

            MeterObjectValueFactory.Instance.Language = this.language;
            List<string> meterObjectCodesForGroup = GetMeterObjectCodes(meterType, userGroupName);

            // A new tree is built each time, and the field is only published to listeners through
            // the success event.
            tree = new MeterFunctionTree();
            CreateTreeFromMeterObjects(meterType, meterObjectCodesForGroup, tree, userGroupName);
            tree.SortAlphabeticalOnDefaultDescription();

            Fenrinor.MeterDatabase.Business.ErrorList.Instance.FillDictionary(language);

            //The call to Success must be as late as possible to avoid conflicts
            //with the description of other meter functionnodes
            //All calls to tree MUST be completed before invoking success
            OnMeterFunctionTreeBuildSuccess();
        }

        private void OnMeterFunctionTreeBuildSuccess()
        {
            if (OnMeterFunctionTreeBuild != null)
                OnMeterFunctionTreeBuild(tree);
        }

        private void CreateTreeFromMeterObjects(string meterType, List<string> meterObjectCodesForGroup, MeterFunctionTree tree, string userGroupName)
        {

            IMeterObjectDao meterObjectDao = new MeterDatabaseDaoFactory("MeterDatabase").GetMeterObjectDao();
            // A selection of all Metertype will deliver the complete tree, because
            // the last element of a branch will always be a Meterobject!
            // Alternatively we could have selected the Meterfunction, but then
            // more queries would be needed.
            IQuery query = nhibernateMeterDatabaseSession.GetNamedQuery("getLinkedMeterObjectsFromMeterTypeDefaultDescription");
            query.SetString("mtDescription", meterType);

            IList<MeterObject> mos = meterObjectDao.GetByQuery(query);
            foreach (MeterObject meterObject in mos)
            {

                // Meter objects outside the group's access list are skipped, so functions with no
                // accessible object never appear.
                if (meterObjectCodesForGroup.Contains(meterObject.Code))
                {

                    if (meterObject.MeterFunction != null)
                    {
                        MeterFunction mf = meterObject.MeterFunction;

                        MeterFunctionTreeNode endNode = new MeterFunctionTreeNode();
                        endNode.Name = mf.DefaultDescription;
                        endNode.Translation = mf.GetDescription(language);

                        // An existing node with the same default description is reused, so objects
                        // of one function share a node.
                        MeterFunctionTreeNode branch = tree.TopNode.Find(meterObject.MeterFunction.DefaultDescription);

                        if (branch == null)
                        {

                            //Builts the tree from the last node on explicitly
                            branch = BuildBranchFromEndNode(mf, endNode);
                            //Try to find matching nodes in the existing tree
                            MeterFunctionTreeNode firstExistingNode =
                                    endNode.FindFirstExistingParentNode(tree);
                            //If there is no existing parentnode , add to root of the tree
                            if (firstExistingNode == null)
                                tree.TopNode.Add(branch);
                            //Else strip the lowest children to point only to the last matching
                            //endnode and add it, 
                            else
                            {
                                List<MeterFunctionTreeNode> stripped =
                                               endNode.Strip(firstExistingNode).Nodes;
                                foreach (MeterFunctionTreeNode node in stripped)
                                    firstExistingNode.AddNode(node);
                            }
                        }
                        else
                            endNode = branch;

                        MeterObjectValue value =
                                MeterObjectValueFactory.Instance.CreateMeterObjectValue(
                                                        meterObject.Code, meterType, userGroupName);
                        if (value != null)
                        {
                            // Every value shares the factory's cache, so reads stored by one value
                            // are visible to the others.
                            value.Cache = cache;
                            endNode.Add(value);
                        }

                    }
                }

            }
        }





        /// <summary>
        /// For a given MeterFunction tis will add all nodes in the tree that are above this node
        /// as this node needs to have a valid path to the root.
        /// </summary>
        /// <param name="mf">The current MeterFunction</param>
        /// <param name="childNode">The node witht the child</param>
        /// <returns>The new parentnode</returns>
        private MeterFunctionTreeNode BuildBranchFromEndNode(MeterFunction mf, MeterFunctionTreeNode childNode)
        {
            MeterFunctionTreeNode meterFunctionTreeNode = childNode;
            // A ParentId of 0 marks a root function and ends the recursion.
            if (mf.ParentId != 0)
            {
                MeterFunction parent = new MeterFunction();

                IMeterFunctionDao meterFunctionDao = new MeterDatabaseDaoFactory("MeterDatabase").GetMeterFunctionDao();
                IQuery query = meterFunctionDao.GetNamedQuery("GetFunctionsByParentRealOne");
                query.SetInt32("Id", mf.ParentId);
                IList<MeterFunction> parents = meterFunctionDao.GetByQuery(query);
                // Exactly one parent must exist; none or several is treated as corrupt data and
                // throws.
                if (parents.Count == 1)
                {
                    parent = parents[0];
                    MeterFunctionTreeNode parentNode = new MeterFunctionTreeNode();
                    parentNode.Name = parent.DefaultDescription;
                    parentNode.Translation = parent.GetDescription(language);
                    parentNode.AddNode(childNode);
                    // Recursion continues upward, so the returned node is the topmost ancestor,
                    // with childNode at the bottom.
                    parentNode = BuildBranchFromEndNode(parent, parentNode);
                    meterFunctionTreeNode = parentNode;
                }
                else
                    throw new Exception("Corrupt data: MeterFunction parentId not found in database.");
            }

            return meterFunctionTreeNode;
        }
        /// <summary>
        /// This method selects the correct usergroup and identifies all 
        /// MOs acces rights for the sessionuser. It then creates a list of these MOs
        /// This list will be used later on by createtree for comparison.
        /// </summary>
        /// <param name="meterType">the meterType currently in use</param>
        /// <param name="userGroupName">name of the userGroup the user is in</param>
        /// <returns>the meterobject-codes that can be accessed</returns>
        private static List<string> GetMeterObjectCodes(String meterType, String userGroupName)
        {
            IUserGroupDao userGroupDao = new UserGroupDatabaseDaoFactory("UserGroupDatabase").GetUserGroupDao();
            UserGroup userGroup = null;
            // Find correct usergroup based on name and metertype
            IList<UserGroup> allUserGroups = userGroupDao.GetAll();
            foreach (UserGroup user in allUserGroups)
            {
                // Only the first group with a matching name is checked; if it lacks the meter
                // type, the method throws instead of trying other groups.
                if (user.Name == userGroupName)
                {
                    bool validMeterType = false;
                    for (int j = 0; j < user.UserGroup_has_MeterTypes.Count; j++)
                    {
                        if (user.UserGroup_has_MeterTypes[j].MeterTypeDefaultDescription == meterType)
                        {
                            validMeterType = true;
                            break;
                        }
                    }
                    if (!validMeterType)
                    {
                        throw new ArgumentOutOfRangeException("meterType", meterType, "MeterType requested is not actual metertype");
                    }
                    userGroup = user;
                    break;
                }
            }
            if (userGroup == null)
                throw new ArgumentOutOfRangeException("No valid Usergroup MeterType match found!");

            // Collect all meterobject-codes for authorization
            List<string> meterObjectCodesForGroup = new List<string>();
            foreach (UserGroup_has_AccessToMeterObject currentMO in userGroup.UserGroup_has_AccessToMeterObjects)
            {
                meterObjectCodesForGroup.Add(currentMO.MoCode);
            }
            return meterObjectCodesForGroup;
        }



        /// <summary>
        /// The nested static field creates the instance on first use of Instance; the empty static
        /// constructors keep that creation lazy.
        /// </summary>
        private class Nested
        {
            static Nested()
            {
            }
            internal static readonly MeterFunctionTreeFactory MeterFunctionTreeFactory =
                new MeterFunctionTreeFactory();
        }

    }
}
