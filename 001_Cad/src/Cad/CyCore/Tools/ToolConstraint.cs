using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics3D;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// Allows the user to draw a point constraint to his tool or
    /// the cursor points by contraining the values of the cursor points.
    /// </summary>
    public abstract class ToolConstraint
    {
        /// <summary>
        /// Constrains the specified point regarding to the specifed tool an this
        /// tool constraints parameters.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="point">The point.</param>
        public abstract bool ConstrainPoint(Tool tool, ref Vector3 point);

        /// <summary>
        /// Called when the specified tool was activated.
        /// </summary>
        /// <param name="tool">The tool.</param>
        public virtual void OnToolActivate(Tool tool)
        {
        }

        /// <summary>
        /// Called when the specified tool was deactivated.
        /// </summary>
        /// <param name="tool">The tool.</param>
        public virtual void OnToolDeactivate(Tool tool)
        {
        }
    }

    /// <summary>
    /// Allows you to use the x or (and) the y axis and force to draw
    /// only horizontale or vertical lines.
    /// </summary>
    public class ToolConstraintAxis : ToolConstraint
    {
        bool disableXAxis;
        bool disableYAxis;
        bool disableZAxis;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolConstraintAxis"/> class.
        /// </summary>
        /// <param name="disableXAxis">if set to <c>true</c> [disable X axis].</param>
        /// <param name="disableYAxis">if set to <c>true</c> [disable Y axis].</param>
        /// <param name="disableZAxis">if set to <c>true</c> [disable Z axis].</param>
        public ToolConstraintAxis(bool disableXAxis, bool disableYAxis, bool disableZAxis)
        {
            this.disableXAxis=disableXAxis;
            this.disableYAxis=disableYAxis;
            this.disableZAxis=disableZAxis;
        }

        /// <summary>
        /// Constrain the specified point in respect to the tool and have to do with the axis.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        public override bool ConstrainPoint(Tool tool, ref Vector3 point)
        {
            // Each disabled axis keeps the tool's last cursor value, so only the other axes follow
            // the mouse; a disabled X gives a vertical line in plan view.
            if (point!=null)
            {
                if (disableXAxis)
                    point.x=tool.LastCurrentPoint.x;
                if (disableYAxis)
                    point.y=tool.LastCurrentPoint.y;
                if (disableZAxis)
                    point.z=tool.LastCurrentPoint.z;
                // Reports a change only when at least one axis is locked, even if the values
                // happened to match already.
                return (disableXAxis||disableYAxis||disableZAxis);
            }
            return false;
        }

        /// <summary>
        /// Resets the ToolConstraint with the axes specified to disable.
        /// </summary>
        /// <param name="disableX">if set to <c>true</c> [disable X axis].</param>
        /// <param name="disableY">if set to <c>true</c> [disable Y axis].</param>
        /// <param name="disableZ">if set to <c>true</c> [disable Z axis].</param>
        public void Reset(bool disableX, bool disableY, bool disableZ)
        {
            this.disableXAxis=disableX;
            this.disableYAxis=disableY;
            this.disableZAxis=disableZ;
        }
    }

    /// <summary>
    /// Constrains the points to ride on the surface level.
    /// </summary>
    public class ToolConstraintDropLevel : ToolConstraint
    {
        bool bottomLevel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolConstraintDropLevel"/> class.
        /// </summary>
        /// <param name="bottomLevel">if set to <c>true</c> the bottom level will used for calculation, otherwise the top level.</param>
        public ToolConstraintDropLevel(bool bottomLevel)
        {
            this.bottomLevel=bottomLevel;
        }

        /// <summary>
        /// Constrains the specified point in respect to the tool and return a new point on the altitude of the ground.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        public override bool ConstrainPoint(Tool tool, ref Vector3 point)
        {
            if (point!=null&&tool.Foil!=null)
            {
                // z is replaced by the foil's ground height at (x,y); x and y stay as given. A
                // tool without a foil leaves the point unchanged.
                point.z=tool.Foil.GetDropLevel(point.x, point.y, bottomLevel);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Constrains the points to ride on the surface level.
    /// </summary>
    public class ToolConstraintFixedLevel : ToolConstraint
    {
        double fixedLevel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolConstraintFixedLevel"/> class.
        /// </summary>
        /// <param name="fixedLevel">The fixed level.</param>
        public ToolConstraintFixedLevel(double fixedLevel)
        {
            this.fixedLevel=fixedLevel;
        }

        /// <summary>
        /// Constrains the specified point in respect to the tool and return a new point on the altitude of the ground.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        public override bool ConstrainPoint(Tool tool, ref Vector3 point)
        {
            if (point!=null && tool.Foil!=null)
            {
                // The ground height at (x,y) plus a constant offset; ground 10 and fixedLevel 2.5
                // give z 12.5.
                point.z=tool.Foil.GetDropLevel(point.x, point.y)+fixedLevel;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Constrains the points to ride on a given line.
    /// </summary>
    public class ToolConstraintLine : ToolConstraint
    {
        Line3 constraintLine;
        bool constraintInfiniteLine;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolConstraintLine"/> class.
        /// </summary>
        /// <param name="constraintLine">The constraint line.</param>
        /// <param name="constraintInfiniteLine">if set to <c>true</c> the line will infinite.</param>
        public ToolConstraintLine(Line3 constraintLine, bool constraintInfiniteLine)
        {
            if (constraintLine==null)
                throw new BaseArgumentNullException("constraintLine");
            this.constraintLine=constraintLine;
            this.constraintInfiniteLine=constraintInfiniteLine;
        }

        /// <summary>
        /// Constrains the specified point in respect to the tool and returns a point on constraint line.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        public override bool ConstrainPoint(Tool tool, ref Vector3 point)
        {
            if (point!=null)
            {
                // The point is replaced by a new instance, so the caller's original object is not
                // changed.
                point=constraintLine.Project(point);
                if (constraintInfiniteLine)
                    return true;
                else
                {
                    if (constraintLine.OnLineSegment(point))
                        return true;
                    else
                    {
                        // Outside the segment the projection moves to the nearer endpoint, so the
                        // result always lies on the segment.
                        if (point.GetDistanceTo(constraintLine.p1)<point.GetDistanceTo(constraintLine.p2))
                            point=new Vector3(constraintLine.p1);
                        else
                            point=new Vector3(constraintLine.p2);
                        return true;
                    }
                }
            }
            return false;
        }
    }
    
    /// <summary>
    /// Represents tool constraint for planes.
    /// </summary>
    public class ToolConstraintPlane : ToolConstraint
    {
        Plane plane;
        public  ToolConstraintPlane(Plane plane)
        {
            this.plane=plane;
        }

        /// <summary>
        /// Gets the constraint plane.
        /// </summary>
        /// <value>The plane.</value>
        public Plane Plane
        {
            get
            {
                return plane;
            }
        }

        /// <summary>
        /// Constrains the specified point in respect to the tool and returns a point on constraint plane.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        public override bool ConstrainPoint(Tool tool, ref Vector3 point)
        {
            if (point!=null)
            {
                ViewMapGeo viewMap=tool.CurrentViewMap as ViewMapGeo;
                if (viewMap==null)
                    return false;
                // The point is taken along the view ray through the cursor rather than dropped
                // perpendicularly, so it lands where the user sees it on the plane.
                Ray viewRay=viewMap.GetViewRay(point);
                if (viewRay==null|| plane==null)
                    return false;
                IntersectionResult res;
                res=this.plane.Intersection(viewRay);
                if (res.IsIntersecting && res.Intersection3!=null)
                {
                    point.CopyValuesFrom(res.Intersection3);
                    return true;
                }
                
                // If the view ray runs parallel to the plane, a plane normal to the view direction
                // is intersected with the constraint plane and the point is projected onto that
                // line.
                res=new Plane(viewRay.direction,this.plane.GetPointInPlane()).Intersection(this.plane);
                if (res.IsIntersecting && res.IntersectionLine!=null)
                {
                    point=res.IntersectionLine.Project(point);
                    return true;
                }
            }
            return false;
        }
        
    }

    /// <summary>
    /// Contrains the tool to specified tool and implements a stack that allows to 
    /// define more than one rule to determine the final tool.
    /// </summary>
    public class ToolConstraintStack
    {
        /// <summary>The tool constraint collection stack</summary>
        protected ToolConstraintCollStack toolConstraintCollStack;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolConstraintStack"/> class.
        /// </summary>
        public ToolConstraintStack() : base()
        {
            this.toolConstraintCollStack=new ToolConstraintCollStack();
        }

        /// <summary>
        /// Gets the last added Constraint.
        /// </summary>
        /// <returns></returns>
        public ToolConstraint Peek()
        {
            if (IsEmpty)
                return null;
            return this.toolConstraintCollStack.Peek();
        }

        /// <summary>
        /// Gets the constraint from specified type.
        /// </summary>
        /// <param name="constraintType">Type of the constraint.</param>
        /// <returns></returns>
        public ToolConstraint Peek(System.Type constraintType)
        {
            // Returns the first constraint met in enumeration order whose type equals
            // constraintType or derives from it.
            foreach (ToolConstraint toolConstraint in toolConstraintCollStack)
            {
                if (toolConstraint!=null)
                {
                    System.Type constraintTyper=toolConstraint.GetType();
                    if (constraintTyper==constraintType ||constraintTyper.IsSubclassOf(constraintType))
                        return toolConstraint; 
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the last added constraint from the stack an returns this.
        /// </summary>
        /// <returns></returns>
        public ToolConstraint Pop()
        {
            if (IsEmpty)
                return null;
            return this.toolConstraintCollStack.Pop();
        }

        /// <summary>
        /// Adds a new constraint to the stack.
        /// </summary>
        /// <param name="toolConstraint"></param>
        public void Push(ToolConstraint toolConstraint)
        {
            toolConstraintCollStack.Push(toolConstraint);
        }

        /// <summary>
        /// Constraints the point using the constraints in the stack.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="point">The constraint point.</param>
        public bool ConstrainPoint(Tool tool, ref Vector3 point)
        {
            if (IsEmpty)
                return false;
            else if (toolConstraintCollStack.Count>1)
            {
                // With several constraints each one works on the running result, so later ones
                // refine earlier ones and the enumeration order matters. The result is true if any
                // constraint changed the point.
                bool flag=false;
                // Works on a copy and writes back with CopyValuesFrom, because line constraints
                // replace the reference and the caller's instance must still get the values.
                Vector3 oldPoint=new Vector3(point);
                foreach (ToolConstraint toolConstraint in toolConstraintCollStack)
                    if (toolConstraint!=null && toolConstraint.ConstrainPoint(tool, ref oldPoint))
                        flag=true;

                point.CopyValuesFrom(oldPoint);
                return flag;
            }
            else
            {
                // A single constraint may replace the caller's point reference directly.
                ToolConstraint constraint=Peek();
                return (constraint!=null && constraint.ConstrainPoint(tool, ref point));
            }
        }

        /// <summary>
        /// Should call this method when the tool was activated.
        /// </summary>
        /// <param name="tool">The tool.</param>
        public void OnToolActivate(Tool tool)
        {
            foreach (ToolConstraint toolConstraint in toolConstraintCollStack)
                if (toolConstraint!=null)
                    toolConstraint.OnToolActivate(tool);
        }

        /// <summary>
        /// Should call this method when the tool was deactivated.
        /// </summary>
        /// <param name="tool">The tool.</param>
        public void OnToolDeactivate(Tool tool)
        {
            foreach (ToolConstraint toolConstraint in toolConstraintCollStack)
                if (toolConstraint!=null)
                    toolConstraint.OnToolDeactivate(tool);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            while (!IsEmpty)
                Pop();
        }

        /// <summary>
        /// Gets a value indicating whether this instance contain any constraints.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return toolConstraintCollStack.Count==0;
            }
        }
    }
}
