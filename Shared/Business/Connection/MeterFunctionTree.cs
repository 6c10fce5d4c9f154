/*
 * Builds a tree of meter functions for one meter type and hands it to subscribers through an
 * event. The public call checks its arguments, then starts a background thread that, under a lock,
 * copies them into fields and runs the private build. The build collects the meter object codes
 * that the user's meter type groups link to that type and loads those meter objects. It walks each
 * object's meter function up its parent chain to form a branch, merges the branch into the tree
 * and attaches a value object to the leaf. The tree is then sorted, the error list is filled for
 * the language, and the event fires on the build thread.
 */
using System;
using System.Data;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Shared.Infra.SessionFile;
using Shared.Infra;
using Shared.MeterDatabase;
using Shared.MeterDatabase.Collections;
using Shared.MeterDatabase.Entities;

namespace Shared.Business.Connection
{
    /// <summary>
    /// Object representation of the function hierarchy tree.
    /// </summary>
    public class MeterFunctionTree
    {
        /// <summary>
        /// Object representation of the top node of the functiontree.
        /// </summary>
        public MeterFunctionTreeNode TopNode { get; } = new MeterFunctionTreeNode();

        /// <summary>
        /// Reads and replaces the child list of the top node; the top node itself is fixed for the
        /// tree's lifetime because TopNode has no setter.
        /// </summary>
        public List<MeterFunctionTreeNode> Nodes
        {
            get
            {
                return this.TopNode.Nodes;
            }
            set
            {
                TopNode.Nodes = value;
            }
        }

        public void SortAlphabeticalOnDefaultDescription()
        {
            this.TopNode.SortAlphabeticalOnDefaultDescription();
        }
    }

    /// <summary>
    /// Factory class implementing the singleton pattern to provide access to business layer creation of the MeterFunction tree.
    /// </summary>
    public class MeterFunctionTreeFactory
    {
        /// <summary>
        /// Replaced by a new instance at each build rather than cleared, so a tree passed to an
        /// earlier event is not reused by later builds.
        /// </summary>
        private MeterFunctionTree m_Tree = new MeterFunctionTree();
        /// <summary>
        /// Together with the next two fields, holds the arguments of the build that currently holds
        /// m_BuildLock; they are written only inside that lock.
        /// </summary>
        private string m_Language;
        private string m_MeterType;
        private User m_User;
        private readonly object m_BuildLock = new object();
        /// <summary>
        /// One cache for the factory's lifetime, handed to MeterObjectValueFactory and to every
        /// value created, so values from successive builds share it.
        /// </summary>
        public MeterObjectValueCache Cache { get; } = new MeterObjectValueCache();

        /// <summary>
        /// Create event.
        /// </summary>
        public event MeterFunctionTreeBuild OnMeterFunctionTreeBuild;

        public static MeterFunctionTreeFactory Instance { get; }
        
        /// <summary>
        /// Its static constructor creates the single instance, and the outer static constructor
        /// copies it into Instance.
        /// </summary>
        private class Nested
        {
            internal static readonly MeterFunctionTreeFactory MeterFunctionTreeFactory;

            static Nested()
            {
                MeterFunctionTreeFactory = new MeterFunctionTreeFactory();
            }
        }

        static MeterFunctionTreeFactory()
        {
            MeterFunctionTreeFactory.Instance = MeterFunctionTreeFactory.Nested.MeterFunctionTreeFactory;
        }

        #region Constructors

        /// <summary>
        ///  Constructor. Prevents user instantiation.
        /// </summary>
        private MeterFunctionTreeFactory()
        {
        }

        #endregion

        /// <summary>
        /// The tree is built on a new thread. Builds run one at a time, and each build stores its own
        /// arguments in fields only while it holds the build lock.
        /// </summary>
        public void CreateMeterFunctionTree(string language, string meterType, User user)
        {
            if (String.IsNullOrEmpty(language))
            {
                throw new ArgumentException("Argument must be conform ISO-639 and ISO-3166", "language");
            }

            if (String.IsNullOrEmpty(meterType))
            {
                throw new ArgumentException("Argument may not be null or empty", "meterType");
            }

            // Each call gets its own thread, and builds started close together wait on the lock in
            // the order they acquire it, which need not be call order. An exception inside the
            // build is raised on this thread, not to the caller, and the event is not fired.
            Thread oThread = new Thread(() =>
            {
                lock (this.m_BuildLock)
                {
                    // Assigned inside the lock so a queued build cannot overwrite the arguments
                    // while another build is reading them.
                    this.m_Language = language;
                    this.m_MeterType = meterType;
                    this.m_User = user;
                    this.CreateMeterFunctionTree();
                }
            })
            {
                Name = "CreateMeterFunctionTreeThread"
            };
            oThread.Start();
        }

        private void CreateMeterFunctionTree()
        {
            if (String.IsNullOrEmpty(this.m_Language))
            {
                // The public method makes the same checks before the thread starts, so the caller
                // gets the exception.
                throw new ArgumentException("Argument must be conform ISO-639 and ISO-3166", "language");
            }

            if (String.IsNullOrEmpty(m_MeterType))
            {
                throw new ArgumentException("Argument may not be null or empty", "meterType");
            }
            
            // Set before any value is created, because CreateTreeFromMeterObjects obtains its
            // values from this same factory.
            MeterObjectValueFactory.Instance.Language = this.m_Language;
            MeterObjectValueFactory.Instance.Cache = this.Cache;
            // Needs a non-null user, since the codes are read from the user's groups.
            List<string> meterObjectValues = GetMeterObjectCodes(m_User, m_MeterType);
            this.m_Tree = new MeterFunctionTree();
            this.CreateTreeFromMeterObjects(this.m_MeterType, meterObjectValues, this.m_Tree);
            this.m_Tree.SortAlphabeticalOnDefaultDescription();
            ErrorList.Instance.FillDictionary(this.m_Language);
            // Fired while the lock is still held, so subscriber handlers finish before the next
            // queued build starts.
            this.OnMeterFunctionTreeBuildSuccess();
        }

        private void OnMeterFunctionTreeBuildSuccess()
        {
            // Fire the on meter function tree build event.
            if (this.OnMeterFunctionTreeBuild != null)
            {
                this.OnMeterFunctionTreeBuild(this.m_Tree);
            }
        }

        /// <summary>
        /// Only meter objects that have a meter function add nodes. Each node's Translation is the
        /// description whose trimmed language matches m_Language, falling back to the plain
        /// description.
        /// </summary>
        private void CreateTreeFromMeterObjects(string meterType, List<string> meterObjectCodes, MeterFunctionTree tree)
        {
            List<MeterObject> meterObjects = SQLiteUnitOfWork.Instance.MeterObjectRepository.GetByMeterType(meterType, meterObjectCodes);
            foreach (MeterObject meterObject in meterObjects)
            {
                if (meterObject.mf != null)
                {
                    MeterFunction meterFunction = meterObject.mf;
                    MeterFunctionTreeNode node = new MeterFunctionTreeNode
                    {
                        Name = meterFunction.mfDescription,
                        Translation = meterFunction.MeterFunctionDescription.FirstOrDefault(d => d.mfdLanguage.Trim() == this.m_Language)?.mfdDescription ?? meterFunction.mfDescription
                    };

                    // The lookup is by description, so meter functions sharing a description share
                    // one node: a second object with function "Energy" attaches its value to the
                    // node the first created.
                    MeterFunctionTreeNode alreadyExistingNode = tree.TopNode.Find(meterObject.mf.mfDescription);
                    if (alreadyExistingNode == null)
                    {
                        // From here the variable holds the topmost ancestor of the new branch,
                        // while node is still the leaf.
                        alreadyExistingNode = this.BuildBranchFromEndNode(meterFunction, node);

                        MeterFunctionTreeNode totalBranchAlreadyExisting = node.FindFirstExistingParentNode(tree);
                        // When no part of the branch is found in the tree, the whole branch goes
                        // under the top node; otherwise the children of what Strip returns are
                        // added to the node that was found.
                        if (totalBranchAlreadyExisting == null)
                        {
                            tree.TopNode.Add(alreadyExistingNode);
                        }
                        else
                        {
                            foreach (MeterFunctionTreeNode n in node.Strip(totalBranchAlreadyExisting).Nodes)
                            {
                                totalBranchAlreadyExisting.AddNode(n);
                            }
                        }
                    }
                    else
                    {
                        // Redirects node so the value below is attached to the node already in the
                        // tree.
                        node = alreadyExistingNode;
                    }

                    MeterObjectValue mov = MeterObjectValueFactory.Instance.CreateMeterObjectValue(meterObject.moCode, meterType);
                    // A null value is skipped, leaving the node in the tree without this object's
                    // value.
                    if (mov != null)
                    {
                        mov.Cache = this.Cache;
                        node.Add(mov);
                    }
                }
            }
        }

        /// <summary>
        /// Method to build a new MeterFunctionTreeNode containing all other parentnodes.
        /// This method only works per child per generation.
        /// </summary>
        /// <param name="mf">MeterFunction data entity</param>
        /// <param name="childNode">A MeterFunctionTreeNode that is the child node of the starting position.</param>
        /// <returns>The new MeterFunctionTreeNode that represents the parent node of the child node.</returns>
        /// <exception cref="Exception"></exception>
        private MeterFunctionTreeNode BuildBranchFromEndNode(MeterFunction mf, MeterFunctionTreeNode childNode)
        {
            // Wraps childNode in a parent node and recurses on that parent, returning the topmost
            // node. Example: leaf C whose parent id is 5 (B), whose parent id is 2 (A), whose
            // parent id is 0 gives A containing B containing C.
            MeterFunctionTreeNode result = childNode;

            if (mf.mfParentId != null && mf.mfParentId != 0)
            {
                List<MeterFunction> meterFunctions = SQLiteUnitOfWork.Instance.MeterFunctionRepository.GetById(mf.mfParentId.Value);

                // Exactly one row must match the parent id; zero or several rows end the build
                // with an exception.
                if (meterFunctions.Count == 1)
                {
                    MeterFunction parentMeterFunction = meterFunctions[0];
                    MeterFunctionTreeNode parentNode = new MeterFunctionTreeNode
                    {
                        Name = parentMeterFunction.mfDescription,
                        Translation = parentMeterFunction.MeterFunctionDescription.FirstOrDefault(d => d.mfdLanguage.Trim() == this.m_Language)?.mfdDescription ?? parentMeterFunction.mfDescription
                    };
                    parentNode.AddNode(childNode);

                    parentNode = this.BuildBranchFromEndNode(parentMeterFunction, parentNode);
                    result = parentNode;
                }
                else
                {
                    throw new Exception("Corrupt data: MeterFunction parentId not found in database.");
                }
            }

            return result;
        }

        private static List<string> GetMeterObjectCodes(User user, string meterType)
        {
            // Flattens the user's groups to their meter types, keeps those whose description
            // equals meterType exactly, and gathers the codes of all linked meter objects. A type
            // reached through two groups contributes its codes twice.
            return user.UserXMeterTypeGroup.SelectMany(group => group.mtg.MeterType, (group, mt) => new { group, mt }).Where(d => d.mt.mtDescription == meterType).SelectMany(d => d.mt.MeterType_has_MeterObject, (d, mtXmo) => mtXmo.mo.moCode).ToList();
        }
    }
}
