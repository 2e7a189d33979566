using System;
using System.Windows.Forms;

using Sydavan.Console.UserControls;
using Sydavan.ClientMgt;

namespace Sydavan.Console.TreeNodes
{
    /// <summary>
    /// The base class for Sydavan Console tree nodes.
    /// </summary>
    public abstract class ConsoleNode : TreeNode, ICustomEventDispatch, IDisposable
    {
        /// <summary>
        /// Built on the first request through the DetailTab property and kept for the node's
        /// lifetime.
        /// </summary>
        DetailTab _detailTab;
        
        /// <summary>
        /// Every cross-thread call made through this node is marshaled through this control.
        /// </summary>
        TreeView _parentTreeViewControl;

        /// <summary>
        /// Constructs a ConsoleNode.
        /// </summary>
        /// <param name="parent"> The parent TreeView control.</param>
        protected ConsoleNode( TreeView parent )
        {
            _parentTreeViewControl = parent;
        }


        /// <summary>
        /// The DetailTab representing this ConsoleNode.
        /// </summary>
        internal DetailTab DetailTab
        {
            get
            {
                // A null result from CreateDetailTab is not cached, so the next access calls it
                // again.
                if( _detailTab == null )
                {
                    _detailTab = CreateDetailTab();
                }
                return _detailTab;
            }
        }

        /// <summary>
        /// Create the DetailTab representing this ConsoleNode.
        /// </summary>
        protected abstract DetailTab CreateDetailTab();

        /// <summary>
        /// The text to be used as the title for the DetailTab of this node.
        /// </summary>
        internal abstract string TitleText { get; }

        /// <summary>
        /// The text to be used as the tooltip for this node.
        /// </summary>
        internal abstract string ToolTipText { get; }

        #region IDisposable Members
        /// <summary>
        /// Perform actions to dispose of resources such as event hookups.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
        }
        /// <summary>
        /// Perform actions to dispose of resources such as event hookups.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
        }
        #endregion
        
        protected TreeView ParentTreeView
        {
            get
            {
                return _parentTreeViewControl;
            }
        }
        object ICustomEventDispatch.Invoke( Delegate method, object[] args )
        {   
            // Control.Invoke needs a window handle, and failing here puts this node in the
            // message.
            if( _parentTreeViewControl.IsHandleCreated )
            {
                return _parentTreeViewControl.Invoke( method, args );
            }
            throw new InvalidOperationException( "No handle: " + this );
        }
        bool ICustomEventDispatch.InvokeRequired
        {
            get
            {
                // Control.InvokeRequired reports false when no handle exists, which would let a
                // caller run on the wrong thread, so the missing handle is reported instead.
                if( _parentTreeViewControl.IsHandleCreated )
                {
                    return _parentTreeViewControl.InvokeRequired;
                }   
                throw new InvalidOperationException( "No handle: " + this );
            }
        }
    }
}
