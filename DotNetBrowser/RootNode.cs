/*
 * Builds the root of a tree of cached state objects, grouped by AppId under one CacheNode each
 * with a running object count and total size. Populate does the grouping on the calling thread,
 * while PopulateAsync queries first, then walks the keys on a BackgroundWorker while a progress
 * dialog may offer cancel. Both detach the root, clear its children, rebuild them, then reattach
 * the root to the view, expand it and select it. ConfirmClearAll asks before clearing every stored
 * object.
 */
using System;

using System.ComponentModel;
using System.Windows.Forms;
using Sydavan.Client;
using DotNetBrowser;

/// <summary>
/// State视图-根节点
/// </summary>
public sealed class RootNode : IStateItem
{
    /// <summary>
    /// Static, so one viewer is created lazily and shared by every RootNode.
    /// </summary>
    static ContentCache m_Viewer = null;
    TreeView m_SimpleView;//简洁视图中的树
    HostForm m_SimpleNodeController;
    BackgroundWorker m_CheckBackgroundWorker;
    ProgressDialog m_pgdlg; 
    public RootNode(TreeView simpleview, HostForm simplenodecontroller)
    {
        Text = ResourceStrings.Lookup(1170710903);
        SelectedImageIndex = 0;
        m_SimpleView = simpleview;
        m_SimpleNodeController = simplenodecontroller;
    }
      

    public void Populate()
    {
        // When the root is still in a tree, that tree is remembered before detaching, so the
        // rebuilt root goes back into the same view.
        if (TreeView != null)
        {
            m_SimpleView = TreeView;
            Remove();
        }

        //每次刷新之前, 先清掉所有子节点
        Nodes.Clear();

        StateServerKeyList allobjs = (StateServerKeyList)DataAccessor.QueryAllObjects(null);


        CacheNode appobjs = null;
        TreeNode[] sresult = null;
        foreach (StateServerKey k in allobjs)
        {
            // Keys whose AppId is above 0x0FFFFFFF are left out of the tree.
            if (k.AppId > 0x0FFFFFFF)
                continue;

            appobjs = null;
            sresult = null;
            // Finds an existing group whose key matches the AppId text; when none is found a new
            // group is added.
            sresult = Nodes.Find(k.AppId.ToString(), false);
            if (sresult.Length == 0)
            {
                appobjs = new CacheNode(k.AppId);
                Nodes.Add(appobjs);
            }
            else
            {
                appobjs = sresult[0] as CacheNode;
            }
            CacheItem item = new CacheItem(k);

            // Package-info entries are skipped after their group exists, so a group can end up
            // with no items.
            if (item.IsPackageInfo())
                continue;

            appobjs.Nodes.Add(item);
            appobjs.ObjectCount = appobjs.ObjectCount + 1;
            appobjs.TotalSize = appobjs.TotalSize + item.DataAccessor.ObjectSize;
        }

        m_SimpleView.BeginUpdate();
        m_SimpleView.Nodes.Add(this);
        Expand();
        m_SimpleView.SelectedNode = this;
        m_SimpleView.EndUpdate();
    }

    public void PopulateAsync()
    {
        if (TreeView != null)
        {
            m_SimpleView = TreeView;
            Remove();
        }
        //每次刷新之前, 先清掉所有子节点
        Nodes.Clear();

        //声明并配置后台线程
        m_CheckBackgroundWorker = new BackgroundWorker();
        m_CheckBackgroundWorker.DoWork += new DoWorkEventHandler(
        delegate(object o, DoWorkEventArgs args)
        {
            BackgroundWorker worker = o as BackgroundWorker;
            StateServerKeyList allobjs = (StateServerKeyList)(args.Argument as QueryResult);//传进来的查询出的数据对象

            for (int i = 0; i < allobjs.Count; i++)
            {
                //判断ui线程是否被点击取消按钮
                if (worker.CancellationPending)
                {
                    args.Cancel = true;
                    return;
                }
                else
                {
                    //执行汇报进度 向进度条发送汇报进度消息
                    int percentComplete = (int)((float)i / (float)allobjs.Count * 100);
                    worker.ReportProgress(percentComplete);//向进度条发送汇报进度消息
                }
                CacheNode appobjs = null;
                TreeNode[] sresult = null;
                if (allobjs[i].AppId > 0x0FFFFFFF)
                    continue;

                sresult = Nodes.Find(allobjs[i].AppId.ToString(), false);
                if (sresult.Length == 0)
                {
                    appobjs = new CacheNode(allobjs[i].AppId);

                    //给Nodes添加元素的时候要保证Nodes按照每个node的Text值的大小顺序排列
                    //即生成的树是按照分类由小往大排序的

                    //下面的算法应该可以找到合适的位置来插入node
                    int j = 0;
                    // Inserts before the first group whose Text compares greater, keeping groups
                    // in string order: with "10" and "3" present, "2" goes between them because
                    // "2" sorts after "10" and before "3".
                    for (; j < Nodes.Count; j++)
                    {
                        if (string.Compare(appobjs.Text, Nodes[j].Text) < 0)
                            break;
                    }
                    Nodes.Insert(j, appobjs);
                }
                else
                {
                    appobjs = sresult[0] as CacheNode;
                }
                CacheItem item = new CacheItem(allobjs[i]);
                if (item.IsPackageInfo())
                    continue;
                appobjs.Nodes.Add(item);
                appobjs.ObjectCount = appobjs.ObjectCount + 1;
                appobjs.TotalSize = appobjs.TotalSize + item.DataAccessor.ObjectSize;
            }
        });

        m_CheckBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
            delegate(object o, RunWorkerCompletedEventArgs args)
            {

                //后台线程执行完 关闭进度条
                m_pgdlg.Close();
                m_pgdlg.Dispose();
                m_pgdlg = null;

                m_SimpleView.BeginUpdate();
                m_SimpleView.Nodes.Add(this);
                Expand();
                m_SimpleView.SelectedNode = this;
                m_SimpleView.EndUpdate();

                // After a failed walk or a cancel, the partly built tree is still attached and shown
                // before the message.
                if (args.Error != null)
                {
                    MessageBox.Show(m_SimpleNodeController, args.Error.Message, Strings.GetString11(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (args.Cancelled)
                {
                    MessageBox.Show(m_SimpleNodeController, Strings.GetString8(), Strings.GetString6(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            });


        //后台线程执行过程中 调用此方法更新进度条
        m_CheckBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(
        delegate(object o, ProgressChangedEventArgs e)
        {
            // The worker starts before the dialog exists and the dialog may never be shown, so
            // progress is applied only to a live, visible dialog.
            if ((m_pgdlg != null) && m_pgdlg.Visible && !m_pgdlg.Disposing ) //进度条非空 进度条可见 进度条未被处理
            {
                if (e != null)
                {
                    m_pgdlg.SetProgress(e.ProgressPercentage); //修改进度条
                }
            }
        });

        //设置线程属性
        m_CheckBackgroundWorker.WorkerReportsProgress = true;
        m_CheckBackgroundWorker.WorkerSupportsCancellation = true;

        try
        {
            QueryResult allobjs = DataAccessor.QueryAllObjects(null);

            // The query runs here on the calling thread; only the walk over its result runs in the
            // background.
            m_CheckBackgroundWorker.RunWorkerAsync(allobjs);

            m_pgdlg = new ProgressDialog(Strings.GetString9(), Strings.GetString10());

            // The dialog is shown only for more than 500 keys. With 500 or fewer there is no
            // dialog and no way to cancel, but the completion handler still closes and disposes
            // the unshown dialog.
            if (((StateServerKeyList)allobjs).Count > 500)
            {
                // ShowDialog blocks until the dialog closes; a Cancel result asks the worker to
                // stop, which it checks before each key.
                DialogResult dialogRes = m_pgdlg.ShowDialog(m_SimpleView.FindForm());
                if (dialogRes == DialogResult.Cancel)
                    m_CheckBackgroundWorker.CancelAsync();

            }
        }
        catch (StateServerException)
        {
            // A failed query shows a warning and exits the application.
            MessageBox.Show(Strings.GetString29(), Strings.GetString11(),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);

            System.Windows.Forms.Application.Exit();
        }            
    }
     

    public override ItemPanelBase GetContentCache()
    {
        // Created on first call and reused afterwards.
        return m_Viewer != null ? m_Viewer : (m_Viewer = new ContentCache());
    }


    /// <summary>
    /// Returns true only when the user answers Yes and the clear is attempted; false when the
    /// availability check fails or the user answers No.
    /// </summary>
    public bool ConfirmClearAll()
    {
        if (!DisplayOptions.CheckAvailability(true))
        {
            MessageBox.Show(Strings.GetString14(),
                Strings.GetString11(),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        //确认操作----清除StateService中所有对象
        DialogResult dlgResult = MessageBox.Show(Strings.GetString17(),
            Strings.GetString18(),
            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

        if (dlgResult == DialogResult.Yes)
        {
            try
            {
                DataAccessor.ClearAllObjects();
            }
            catch(StateServerException)
            {
                MessageBox.Show(Strings.GetString29(), Strings.GetString11(),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                System.Windows.Forms.Application.Exit();
                // Abort raises an exception on this thread, so the return of true below is not
                // reached after a failed clear.
                System.Threading.Thread.CurrentThread.Abort();                    
            }              
            return true;
        }
    
        return false;
    }
}
