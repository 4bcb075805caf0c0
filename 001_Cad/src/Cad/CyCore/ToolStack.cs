using System;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyCore.Tools;
using Cad.CyCore.Collections;

namespace Cad.CyCore
{
	/// <summary>
	/// Manages the stack of active tools.
	/// </summary>
	public class ToolStack
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolStack"/> class.
		/// </summary>
		/// <param name="doc">The doc.</param>
		public ToolStack( Document doc)
		{
			document = doc;
			toolStack = new ToolCollStack();
		}

		#region Attributes

		/// <summary>
		/// Contains the Document instance where the
		/// current instance belongs to.
		/// </summary>
		protected Document document;
		
		/// <summary>
		/// Contains the collection of Tool instances.
		/// </summary>
		protected ToolCollStack toolStack;

		#endregion
		
		#region Properties
		
		/// <summary>
		/// Retrieves the Document instance.
		/// </summary>
		/// <value></value>
		public Document Document
		{
			get {return document;}
		}

		/// <summary>
		/// Gets a bool value indicating wheter the ToolStack contains any Tool instance.
		/// </summary>
		/// <value></value>
		public bool IsEmpty 
		{
			get 
			{
				return toolStack.Count == 0;
			}
		}

		#endregion
		
		#region Methodes

		/// <summary>
		/// This methode is called when the mouse enters the ViewForm.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="viewMap"></param>
		public void OnMouseEnter( object sender, System.EventArgs e, IViewMapGeo viewMap)
		{
			if ( !IsEmpty)
			{
				// Only the top tool receives events; any result other than GoOn pops it and may
				// hand its data to the tool below.
				Tool tool = ( Tool) toolStack.Peek();
				Tool.Result result = tool.OnMouseEnter( sender, e, viewMap);
				if ( result != Tool.Result.GoOn)
					this.Pop( result);
				else
				{
					// The tool's cursor is applied only while it keeps running; a popped tool has
					// its cursor reset in Pop.
					if ( tool.FormCursor != null && viewMap != null && viewMap.ViewForm != null)
						viewMap.ViewForm.Cursor = tool.FormCursor;
				}
			}
			else
				if ( viewMap == null)
				throw new BaseException( "Parameter 'viewMap' is null!");
		}

		/// <summary>
		/// This methode is called when the mouse leaves the ViewForm
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="viewMap"></param>
		public void OnMouseLeave( object sender, System.EventArgs e, IViewMapGeo viewMap)
		{
			if ( !IsEmpty)
			{
				Tool.Result result = ( ( Tool) toolStack.Peek()).OnMouseLeave( sender, e, viewMap);
				if ( result != Tool.Result.GoOn)
					this.Pop( result);
				else
				{
					if ( viewMap != null && viewMap.ViewForm != null)
						viewMap.ViewForm.Cursor = System.Windows.Forms.Cursors.Default;
				}
			}
			else
				if ( viewMap == null)
				throw new BaseException( "Parameter 'viewMap' is null!");
		}

		/// <summary>
		/// This methode is called when the mouse moves in the ViewForm
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="viewMap"></param>
		public void OnMouseMove( object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			if ( !IsEmpty)
			{
				Tool.Result result = ( ( Tool) toolStack.Peek()).OnMouseMove( sender, e, viewMap);
				if ( result != Tool.Result.GoOn)
					this.Pop( result);
			}
			else
			{
				// With no tool active the stack itself reports the cursor position, converting
				// device to world coordinates.
				if (viewMap == null)
					throw new Cad.CyUtil.BaseArgumentNullException("viewMap");

				// No tool handles mouse messages, so we have to update the status bar 
				// by ourselves.
                Application.SetCurrentCoordinates(viewMap.DCtoWC(new Point(e.X, e.Y)));
			}
		}

		/// <summary>
		/// This methode is called when the mouse is clicked in the ViewForm
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="viewMap"></param>
		public void OnMouseDown( object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			if ( !IsEmpty)
			{
				Tool.Result result = ( ( Tool) toolStack.Peek()).OnMouseDown( sender, e, viewMap);
				if ( result != Tool.Result.GoOn)
					this.Pop( result);
			}
		}

		/// <summary>
		/// This methode is called when the mouse button is released 
		/// in the ViewForm
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="viewMap"></param>
		/// <param name="contextMenu"></param>
		public void OnMouseUp( object sender, MouseEventArgs e, IViewMapGeo viewMap, ContextMenuStrip contextMenu)
		{
			if ( !IsEmpty)
			{
				Tool.Result result = 
					( ( Tool) toolStack.Peek()).OnMouseUp( sender, e, viewMap, contextMenu);
				if ( result != Tool.Result.GoOn)
					this.Pop( result);
			}
		}

		/// <summary>
		/// This methode is called when the ViewForm was double-clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="viewMap"></param>
		public void OnDoubleClick( object sender, System.EventArgs e, IViewMapGeo viewMap)
		{
			if ( !IsEmpty)
			{
				Tool.Result result = ( ( Tool) toolStack.Peek()).OnDoubleClick( sender, e, viewMap);
				if ( result != Tool.Result.GoOn)
					this.Pop( result);
			}
			else
				document.PropertiesDialog( viewMap);
		}

		/// <summary>
		/// This methode is called when the user rotates the mouse wheel 
		/// in the ViewForm
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="viewMap"></param>
		public void OnMouseWheel( object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			if ( !IsEmpty)
			{
				Tool.Result result = ( ( Tool) toolStack.Peek()).OnMouseWheel( sender, e, viewMap);
				if ( result != Tool.Result.GoOn)
					this.Pop( result);
			}
		}

		/// <summary>
		/// This methode is called when a key is pressed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="viewMap"></param>
		public void OnKeyDown( object sender, KeyEventArgs e, IViewMapGeo viewMap)
		{
			if ( !IsEmpty)
			{
				Tool.Result result = ( ( Tool) toolStack.Peek()).OnKeyDown( sender, e, viewMap);
				if ( result != Tool.Result.GoOn)
					this.Pop( result);
			}
		}

		/// <summary>
		/// This methode is called, when a pressed key is released
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="viewMap"></param>
		public void OnKeyUp( object sender, KeyEventArgs e, IViewMapGeo viewMap)
		{
			if ( !IsEmpty)
			{
				Tool.Result result = ( ( Tool) toolStack.Peek()).OnKeyUp( sender, e, viewMap);
				if ( result != Tool.Result.GoOn)
					this.Pop( result);
			}
		}

		/// <summary>
		/// This methode is the opposite of the Remove-Method.
		/// It adds a new Tool instance to the collection.
		/// To call this methode is like you would call the 
		/// Document.Select( Tool, bool) methode.
		/// This means you can use this much more elegant.
		/// </summary>
		/// <param name="tool"></param>
		/// <param name="clearCursor"></param>
		public void Push( Tool tool, bool clearCursor)
		{
			if ( tool == null)
				return;
			// An exclusive tool first aborts the whole stack; otherwise the current top only
			// clears its cursor and stays below the new tool.
			if ( tool.ExclusivityMode == Tool.ExclusiveMode.Exclusive )
				this.AbortAllTools();
				// all tools will be aborted
			else if (!IsEmpty)
				Peek().UpdateAllViews( ViewUpdateReason.ClearCursor);
			// The tool is pushed before OnActivate so that Peek already returns it while it
			// activates.
			toolStack.Push( tool);
			tool.OnActivate();

			if ( clearCursor)
				tool.UpdateAllViews ( ViewUpdateReason.ClearCursor);
		}

		/// <summary>
		/// Returns the Tool instance which is currently active,
		/// that means the Tool, which was pushed onto the stack most
		/// recently, without actually removing it from the stack.
		/// If there is no Tool, null will be returned.
		/// </summary>
		/// <returns></returns>
		public Tool Peek()
		{
			if ( toolStack.Count == 0)
				return null;

			return ( ( Tool) toolStack.Peek());
		}

		/// <summary>
		/// Pops the current tool from the stack
		/// and passes the result with the appropriate meaning
		/// to the next tool on the stack.
		/// Returns the Tool instance which was last pushed onto the stack and is removed by this methode.
		/// </summary>
		/// <param name="result"></param>
		/// <returns>Tool</returns>
		public Tool Pop( Tool.Result result)
		{
			Tool.Result transferResult = Tool.Result.GoOn;

			Tool currentTool = Peek();
			if ( currentTool != null) 
			{
				// The cursor is cleared before deactivation so nothing is left drawn from the tool
				// being removed.
				currentTool.UpdateAllViews ( ViewUpdateReason.ClearCursor);
				currentTool.OnDeactivate ( result);
			}
			else
				return null;

			Tool removedTool = ( Tool) toolStack.Pop();
            
			// Called after the pop, so the tool is no longer on the stack when it is notified.
			currentTool.OnRemovedFromToolStack( result);

			if ( removedTool.CurrentViewMap != null && removedTool.CurrentViewMap.ViewForm != null)
				removedTool.CurrentViewMap.ViewForm.Cursor = System.Windows.Forms.Cursors.Default;

			if ( !IsEmpty)
			{
				Tool tool = ( Tool) toolStack.Peek();
                    
				if ( tool != null)
				{
					tool.OnActivate ();
					// The reactivated tool receives the popped tool's point or object only for
					// Point and Object results; other results just reactivate it.
					tool.UpdateAllViews( ViewUpdateReason.ClearCursor);	// Cursor is undamaged, so don't show it
					switch ( result)
					{
						case Tool.Result.Point:
							tool.CurrentTransferPoint = removedTool.CurrentPoint;
							tool.OnDataReceived ( result);
							transferResult = tool.TransferPoint ();  
							break;
						case Tool.Result.Object:
							tool.ResultingObject = removedTool.ResultingObject;
							tool.OnDataReceived ( result);
							transferResult = tool.TransferObject ();
							break;
					}

					// If the receiving tool also finishes, Pop recurses, so one event can unwind
					// several tools.
					if ( transferResult != Tool.Result.GoOn)
						Pop ( transferResult);
				}
			}
			// Selection mode is restored only when the stack empties and the tool removed was not
			// itself the selection tool.
			if ( IsEmpty && !( removedTool is ToolSelect))
				Application.MDIParent.SetSelectionMode( true);
			return removedTool;
		}

		/// <summary>
		/// Aborts all Tools in the current instance.
		/// </summary>
		public void AbortAllTools()
		{
			// Unlike Pop, no data is passed on and OnRemovedFromToolStack is not called; each tool
			// only gets OnDeactivate with Abort.
			while ( !IsEmpty )
			{
				Tool tool = Peek();
				tool.UpdateAllViews( ViewUpdateReason.ClearCursor);
				tool.OnDeactivate( Tool.Result.Abort);
				toolStack.Pop();
			}

		}

		/// <summary>
		/// Calls the "ReplaceCursor" method of the active tool, if a tool is on the stack.
		/// </summary>
		/// <param name="graphics">Device context to be drawn on.</param>
		/// <param name="viewMapGeo">View for which the position of the cursor is retrieved.</param>
		public void ReplaceCursor( Graphics graphics, IViewMapGeo viewMapGeo)
		{
			if (!IsEmpty)
			{
				Peek().ReplaceCursor ( graphics, viewMapGeo);
			}
		}

		/// <summary>
		/// Draws the cursor
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="viewMapGeo"></param>
		public void DrawCursor( Graphics graphics, IViewMapGeo viewMapGeo)
		{
			if ( !IsEmpty ) 
			{
				Peek().DrawCursor( graphics, viewMapGeo, null);
			}
		}

		/// <summary>
		/// Calls the "ClearCursor" method of the active tool, if a tool is on the stack.
		/// </summary>
		/// <param name="graphics">Device context to be drawn on.</param>
		/// <param name="viewMapGeo">View for which the position of the cursor is retrieved.</param>
		public void ClearCursor( Graphics graphics, IViewMapGeo viewMapGeo)
		{
			if ( !IsEmpty) 
			{
				Peek().ClearCursor ( graphics, viewMapGeo);
			}
		}

        /// <summary>
        /// Calls the 'DrawOldCursor' method of the active tool, if there is one, and creates
        /// the old cursor again, e.g. this is useful during zoom.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="viewMapGeo"></param>
        public void DrawOldCursor(Graphics graphics, IViewMapGeo viewMapGeo)
        {
            if (!IsEmpty)
            {
                Peek().DrawOldCursor(graphics, viewMapGeo);
            }
        }

		/// <summary>
		/// Calls the NotifyViewClosed method of all Tools that are
		/// based on the specified view.
		/// </summary>
		/// <param name="viewMap">This is the specified view.</param>
		public void NotifyViewClosed( IViewMapGeo viewMap)
		{
			if (!IsEmpty)
			{
				foreach ( Tools.Tool tool in toolStack)
				{
					// Compared by reference on purpose, so only tools bound to this exact view
					// object are notified.
					if ( ( object) tool.CurrentViewMap == ( object) viewMap)
					{
						tool.NotifyViewClosed( viewMap);
					}
				}
			}
		}

		#endregion
	}
	/// <summary>
	/// Provides information about a View that may be cancelled.
	/// </summary>
	public class ViewCancelEventArgs : System.ComponentModel.CancelEventArgs 
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ViewCancelEventArgs"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		public ViewCancelEventArgs ( IView view) : base() 
		{
			this.view_ = view;
		}


		private IView view_;

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <value>The view.</value>
		public IView View
		{
			get
			{
				return view_;
			}
		}
	}
	/// <summary>
	/// Provides information about View objects.
	/// </summary>
	public class ViewEventArgs : EventArgs 
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ViewEventArgs"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		public ViewEventArgs ( IView view) : base() 
		{
			this.view_ = view;
		}

		private IView view_;

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <value>The view.</value>
		public IView View
		{
			get
			{
				return view_;
			}
		}
	}
}
