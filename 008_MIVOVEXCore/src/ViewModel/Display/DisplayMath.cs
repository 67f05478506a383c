using MIVOVEX.Core.Service.Display;
using System.Drawing;
using ML.CommonLibrary.Logging;
using System;
using MIVOVEX.Core.ViewModel.Display.Profiles;

namespace MIVOVEX.Core.ViewModel.Display
{
    /// <summary>
    /// Layout arithmetic for the display canvas. Every method reads and writes the layouts held by
    /// the view model, so all changes land on shared state.
    /// </summary>
    public class DisplayMath
    {
        private readonly DisplayViewModel _model;

        public DisplayMath(DisplayViewModel vm)
        {
            _model = vm;
        }

        /// <summary>
        /// Checks if the two rectangles are in the top corner
        /// This is checked by checking if the intersection of the two rectangles results in width=1 and height=1
        /// </summary>
        /// <param name="refRect">The first rectangle</param>
        /// <param name="targetRect">The second rectangle</param>
        /// <param name="move">The 2 dimensional vector</param>
        /// <returns>True if the the width=1 and height=1 , false otherwise</returns>
        public bool IsInTopCorner(RectangleF refRect, RectangleF targetRect, PointF move)
        {
            var isInTopCorner = false;
            try
            {
                // The reference rectangle is shifted back by the proposed move, so the test checks
                // where it would end up.
                var rect1 = new RectangleF(refRect.X - move.X, refRect.Y - move.Y, refRect.Width, refRect.Height);
                // The target is widened by one unit on each side and grown one unit downward. A
                // 1x1 overlap then means only the corners touch.
                var rect2 = new RectangleF(targetRect.X - 1, targetRect.Y, targetRect.Width + 2, targetRect.Height + 1);

                var corner = RectangleF.Intersect(rect1, rect2);

                // The check uses exact float equality, so fractional layouts that come within a
                // hair of a corner do not count.
                if (corner.Width == 1 && corner.Height == 1)
                {
                    isInTopCorner = true;
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"IsInTopCorner. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            return isInTopCorner;
        }

        public bool IsInBottomCorner(RectangleF refRect, RectangleF targetRect, PointF move)
        {
            var isInBottomCorner = false;
            try
            {
                var rect1 = new RectangleF(refRect.X - move.X, refRect.Y - move.Y, refRect.Width, refRect.Height);
                // This is the same as the top-corner test, except the target is grown one unit
                // upward as well.
                var rect2 = new RectangleF(targetRect.X - 1, targetRect.Y - 1, targetRect.Width + 2, targetRect.Height + 1);

                var corner = RectangleF.Intersect(rect1, rect2);

                if (corner.Width == 1 && corner.Height == 1)
                {
                    isInBottomCorner = true;
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"IsInBottomCorner. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            return isInBottomCorner;
        }

        /// <summary>
        /// Scales the displays and sets their layouts from their resolutions and positions.
        /// </summary>
        public void ScalePositionsToCanvas()
        {
            try
            {
                // A zero primary resolution would make the scale factors divide by zero, so the
                // layout is left untouched.
                if ((_model.Current.Display.Model as IDisplayGeneralSettings).Resolution.Width == 0 || (_model.Current.Display.Model as IDisplayGeneralSettings).Resolution.Height == 0)
                {
                    return;
                }

                // The loop sets the layout from raw resolution and position values, and scaling
                // then runs on it.

                for (var i = 0; i < _model._profiles.Count; i++)
                {
                    var monitorScale = (IDisplayGeneralSettings)_model._profiles[i].Display.Model;
                    _model._profiles[i].Layout.Width = monitorScale.Resolution.Width;
                    _model._profiles[i].Layout.Height = monitorScale.Resolution.Height;
                    _model._profiles[i].Layout.PositionX = monitorScale.XPosition;
                    _model._profiles[i].Layout.PositionY = monitorScale.YPosition;
                }

                // The layout now holds the resolutions themselves, so a resolution change needs
                // no further correction.
                _model._isResolutionChange = false;
                ScaleDisplays();
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"ScalePositionsToCanvas. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Recalculates the positions of the displays after a display has been moved.
        /// </summary>
        public void Recalculate(DisplayProfileViewModel movedMonitor)
        {
            try
            {
                if (movedMonitor == null)
                {
                    return;
                }

                //Removes intersection between 2 monitors if it exists.
                RemoveIntersection(movedMonitor);

                //Snaps weird corner positions to straight ones.
                SnapToCorners();

                //Checks if all Displays are attached to a primary display.
                CheckAttachments();

                // Snapping and attaching can push displays into each other, so every display is
                // cleared of overlaps again.
                foreach (var monitor in _model.Displays)
                {
                    RemoveIntersection(monitor);
                }

                //Aligns monitors
                AlignMonitors();
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"Recalculate. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        // Snaps neighbouring displays to the same edge when they are nearly aligned.
        private void SnapToCorners()
        {
            try
            {
                // Only neighbours in list order are compared. Displays that are far apart in the
                // list are never snapped to each other.
                for (var i = 0; i < _model.Displays.Count - 1; i++)
                {
                    // The tolerance is 5% of the earlier display's height. With a height of 1080,
                    // offsets under 54 snap.
                    if (Math.Abs(_model.Displays[i].Layout.PositionY - _model.Displays[i + 1].Layout.PositionY) < _model.Displays[i].Layout.Height / 20.0)
                    {
                        // The later display takes the earlier one's edge, so snapping can carry
                        // down the whole list.
                        _model.Displays[i + 1].Layout.PositionY = _model.Displays[i].Layout.PositionY;
                    }

                    if (Math.Abs(_model.Displays[i].Layout.PositionX - _model.Displays[i + 1].Layout.PositionX) < _model.Displays[i].Layout.Width / 20.0)
                    {
                        _model.Displays[i + 1].Layout.PositionX = _model.Displays[i].Layout.PositionX;
                    }
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"SnapToCorners. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        //Removes the chosen monitor intersection from the other monitors.
        private void RemoveIntersection(DisplayProfileViewModel movedMonitor)
        {
            try
            {
                foreach (var measureMonitor in _model.Displays)
                {
                    if (measureMonitor == movedMonitor)
                    {
                        continue;
                    }

                    var rect1 = new RectangleF((float)measureMonitor.Layout.PositionX, (float)measureMonitor.Layout.PositionY, (float)measureMonitor.Layout.Width, (float)measureMonitor.Layout.Height);
                    var rect2 = new RectangleF((float)movedMonitor.Layout.PositionX, (float)movedMonitor.Layout.PositionY, (float)movedMonitor.Layout.Width, (float)movedMonitor.Layout.Height);

                    var intersection = RectangleF.Intersect(rect1, rect2);

                    // Rectangles that only share an edge give a zero-area intersection rather than
                    // Empty, and they still go through the move logic.
                    if (intersection == RectangleF.Empty)
                    {
                        continue;
                    }

                    // These are candidate shifts that would push the displays apart on each side.
                    var horizontalLeftMove = Math.Abs(rect1.Left) - Math.Abs(rect2.Right);
                    var horizontalRightMove = Math.Abs(rect1.Right) - Math.Abs(rect2.Left);
                    var verticalTopMove = rect1.Top - rect2.Bottom;
                    var verticalBottomMove = rect1.Bottom - rect2.Top;
                    var horizontalMove = Math.Abs(horizontalLeftMove) < Math.Abs(horizontalRightMove) ? horizontalLeftMove : horizontalRightMove;
                    var verticalMove = Math.Abs(verticalTopMove) < Math.Abs(verticalBottomMove) ? verticalTopMove : verticalBottomMove;
                    var moveTop = true;

                    // When the vertical push would be a whole display height, the displays sit
                    // side by side. In that case only a horizontal shift is used.
                    if ((Math.Abs(verticalMove) >= rect2.Height || Math.Abs(verticalMove) >= rect1.Height) &&
                        horizontalMove != 0)
                    {
                        // This branch compares the two horizontal overlaps and resolves the
                        // overlap along the smaller one.
                        if (Math.Abs(rect2.Right) - Math.Abs(rect1.Left) < Math.Abs(rect1.Right) - Math.Abs(rect2.Left))
                        {
                            verticalMove = 0;
                            horizontalMove = -(Math.Abs(rect1.Left) - Math.Abs(rect2.Right));
                            moveTop = false;
                        }
                        else if (Math.Abs(rect1.Right) - Math.Abs(rect2.Left) < Math.Abs(rect2.Right) - Math.Abs(rect1.Left))
                        {
                            verticalMove = 0;
                            horizontalMove = Math.Abs(rect2.Left) - Math.Abs(rect1.Right);
                            moveTop = false;
                        }
                    }
                    else
                    {
                        // Otherwise the shorter of the two axes is chosen, so the display moves as
                        // little as possible.
                        if (Math.Abs(horizontalMove) < Math.Abs(verticalMove))
                        {
                            verticalMove = 0;
                        }
                        else
                        {
                            horizontalMove = 0;
                        }
                    }

                    // For a side-by-side overlap the other display is moved instead of the dragged
                    // one.
                    var moveMonitor = moveTop ? movedMonitor : measureMonitor;

                    UpdateMonitorPositionDataAndUI(moveMonitor, horizontalMove, verticalMove);
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"RemoveIntersection. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        // Kontinuierliches Ausrichten der Monitor Positionen nach der internen Mitte
        private void AlignMonitors()
        {
            try
            {
                // Rescaling is skipped until the canvas size is known. ScaleDisplays would
                // otherwise fill in 1920x1080.
                if (_model._maxHeight != 0 && _model._maxWidth != 0)
                {
                    ScaleDisplays();
                }

                //Checks if all Displays are attached to a primary display.
                CheckAttachments();

                var maxRect = new RectangleF((float)_model.PrimaryDisplay.Layout.PositionX, (float)_model.PrimaryDisplay.Layout.PositionY, (float)_model.PrimaryDisplay.Layout.Width, (float)_model.PrimaryDisplay.Layout.Height);

                for (var i = 0; i < _model.Displays.Count; i++)
                {
                    var rectangleOther = new RectangleF((float)_model.Displays[i].Layout.PositionX, (float)_model.Displays[i].Layout.PositionY, (float)_model.Displays[i].Layout.Width, (float)_model.Displays[i].Layout.Height);
                    maxRect = RectangleF.Union(maxRect, rectangleOther);
                }

                // With zoom fixed at 1, the divisions below have no effect.
                const int zoom = 1;

                // This shift centres the union of all displays on the canvas. For a canvas width
                // of 1920 and a union spanning 100..900, the shift is (1920-1000)/2 = 460.
                var horizontalMove = (_model._maxWidth * zoom - (maxRect.Right + maxRect.Left)) / 2.0f;
                var verticalMove = (_model._maxHeight * zoom - (maxRect.Bottom + maxRect.Top)) / 2.0f;

                if (horizontalMove != 0 || verticalMove != 0)
                {
                    foreach (var monitor in _model.Displays)
                    {
                        monitor.Layout.PositionX += horizontalMove;
                        monitor.Layout.PositionX /= zoom;

                        monitor.Layout.PositionY += verticalMove;
                        monitor.Layout.PositionY /= zoom;
                    }
                }

                //Checks if all Displays are attached to a primary display.
                CheckAttachments();
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"AlignMonitors. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Updates the Layout Position of the monitor and updates the UI
        /// </summary>
        /// <param name="movedMonitor">The monitor to be moved</param>
        /// <param name="horizontalMove">horizontal movement of the monitor</param>
        /// <param name="verticalMove">Vertical movement of the monitor</param>
        private void UpdateMonitorPositionDataAndUI(DisplayProfileViewModel movedMonitor, double horizontalMove, double verticalMove)
        {
            movedMonitor.Layout.PositionX += horizontalMove;
            movedMonitor.Layout.PositionY += verticalMove;
        }

        //Checks if all Displays are attached to a primary display.
        private void CheckAttachments()
        {
            try
            {
                //Get attached monitors to primary monitor.
                GetAttachments();
                var notAttachedCount = _model.Displays.Count - _model.AttachedMonitorList.Count;

                while (notAttachedCount > 0)
                {
                    // The loop stops when a pass attaches every display, or when no candidate
                    // distance falls below uint.MaxValue and minMonitor stays null.
                    _model.AttachedLeftAlones.Clear();
                    //Get the displays that aren't attached to primary display except primary. 
                    double minDistance = uint.MaxValue;
                    DisplayProfileViewModel minMonitor = null;
                    var minMove = new PointF();
                    var moveDirection = new PointF();

                    foreach (var monitor in _model.Displays)
                    {
                        if (_model.AttachedMonitorList.Contains(monitor))
                        {
                            continue;
                        }

                        //Gets the attachment distance which is the 2D distance for being attached.
                        var distance = GetAttachmentMove(monitor, ref moveDirection);
                        if (distance < minDistance)
                        {
                            minMonitor = monitor;
                            minDistance = distance;
                            minMove.X = moveDirection.X;
                            minMove.Y = moveDirection.Y;
                        }
                    }

                    if (minMonitor != null)
                    {
                        // The nearest loose display moves together with every display attached to
                        // it, so groups stay in one piece.
                        GetAttachedLeftAlones(minMonitor);

                        foreach (var monitor in _model.AttachedLeftAlones)
                        {
                            minMonitor = monitor;
                            // The move is subtracted, because GetAttachmentDistance measures it
                            // from the reference toward the target.
                            minMonitor.Layout.PositionX -= minMove.X;
                            minMonitor.Layout.PositionY -= minMove.Y;
                        }

                        GetAttachments();
                        notAttachedCount = _model.Displays.Count - _model.AttachedMonitorList.Count;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"CheckAttachments. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Gets The monitors that are attached directly or indirectly
        /// to the primary monitor.
        /// </summary>
        private void GetAttachments()
        {
            try
            {
                _model.AttachedMonitorList.Clear();
                GetAttachments(_model.PrimaryDisplay);
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"GetAttachments. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Gets The alone monitors that are directly and indirectly attached to moved monitor
        /// </summary>
        /// <param name="referenceMonitor">the displays that are checked if they're attached to the targetMonitor</param>
        private void GetAttachedLeftAlones(DisplayProfileViewModel referenceMonitor)
        {
            try
            {
                foreach (var monitor in _model.Displays)
                {
                    var refRect = new RectangleF((float)referenceMonitor.Layout.PositionX, (float)referenceMonitor.Layout.PositionY,
                        (float)referenceMonitor.Layout.Width, (float)referenceMonitor.Layout.Height);
                    var monitorRect = new RectangleF((float)monitor.Layout.PositionX, (float)monitor.Layout.PositionY, (float)monitor.Layout.Width, (float)monitor.Layout.Height);

                    // The Contains check stops the recursion from going around a cycle of touching
                    // displays.
                    if (IsAttached(refRect, monitorRect) && !_model.AttachedLeftAlones.Contains(monitor))
                    {
                        _model.AttachedLeftAlones.Add(monitor);
                        if (monitor != referenceMonitor)
                        {
                            //Recursively get attached monitors. 
                            GetAttachedLeftAlones(monitor);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"GetAttachedLeftAlones. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Gets The monitors that are directly and indirectly attached to primary monitor
        /// </summary>
        /// <param name="referenceMonitor">the displays that are checked if they're attached to the targetMonitor</param>
        private void GetAttachments(DisplayProfileViewModel referenceMonitor)
        {
            try
            {
                foreach (var monitor in _model.Displays)
                {
                    var primaryRect = new RectangleF((float)referenceMonitor.Layout.PositionX, (float)referenceMonitor.Layout.PositionY, (float)referenceMonitor.Layout.Width, (float)referenceMonitor.Layout.Height);
                    var monitorRect = new RectangleF((float)monitor.Layout.PositionX, (float)monitor.Layout.PositionY, (float)monitor.Layout.Width, (float)monitor.Layout.Height);

                    // This is a flood fill from the primary display. The primary display is itself
                    // added, because it touches itself.
                    if (IsAttached(primaryRect, monitorRect) && !_model.AttachedMonitorList.Contains(monitor))
                    {
                        _model.AttachedMonitorList.Add(monitor);
                        if (monitor != referenceMonitor)
                        {
                            //Recursively get attached monitors. 
                            GetAttachments(monitor);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"GetAttachments. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Finds the direction of the move in order to get the monitor in the general attachment direction.
        /// </summary>
        /// <param name="referenceMonitor">The monitor that detached from the general attachment.</param>
        /// <param name="moveDirection">The direction which the monitor should move in order to get attached.</param>
        private double GetAttachmentMove(DisplayProfileViewModel referenceMonitor, ref PointF moveDirection)
        {
            // If there are no attached monitors, this returns uint.MaxValue, and the caller treats
            // that as unreachable.
            double minDistance = uint.MaxValue;
            try
            {
                var minMove = new PointF();

                foreach (var monitor in _model.AttachedMonitorList)
                {
                    var refRect = new RectangleF((float)referenceMonitor.Layout.PositionX, (float)referenceMonitor.Layout.PositionY,
                        (float)referenceMonitor.Layout.Width, (float)referenceMonitor.Layout.Height);
                    var monitorRect = new RectangleF((float)monitor.Layout.PositionX, (float)monitor.Layout.PositionY, (float)monitor.Layout.Width, (float)monitor.Layout.Height);

                    var distance = GetAttachmentDistance(refRect, monitorRect, ref minMove);

                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        moveDirection.X = minMove.X;
                        moveDirection.Y = minMove.Y;
                    }
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"GetAttachmentMove. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            return minDistance;
        }

        /// <summary>
        /// Gets the shortest attachment distance and directions between two rectangles
        /// </summary>
        /// <param name="referenceRect">the polar rectangle</param>
        /// <param name="targetRect">the attachment targetRect</param>
        /// <param name="move">the 2 dimenional vector that should be multiplied by 1,-1,0 including the distance for shortest attachment distance</param>
        /// <returns> 2D shortest attachment distance </returns>
        private double GetAttachmentDistance(RectangleF referenceRect, RectangleF targetRect, ref PointF move)
        {
            try
            {
                // X
                if (Math.Abs(targetRect.Left - referenceRect.Right) <= Math.Abs(referenceRect.Left - targetRect.Right))
                    // moving right is shorter
                {
                    move.X = referenceRect.Right - targetRect.Left;
                }
                else //moving left is shorter
                {
                    move.X = referenceRect.Left - targetRect.Right;
                }

                // Y
                if (Math.Abs(targetRect.Top - referenceRect.Bottom) <= Math.Abs(referenceRect.Top - targetRect.Bottom))
                    //moving down is shorter
                {
                    move.Y = referenceRect.Bottom - targetRect.Top;
                }
                else //moving up is shorter
                {
                    move.Y = referenceRect.Top - targetRect.Bottom;
                }

                RectangleF movedRect;
                var refLocation = referenceRect.Location;
                // The first attempt shifts only along X. If that alone attaches the displays, the
                // Y part is dropped.
                movedRect = new RectangleF(new PointF(refLocation.X - move.X, refLocation.Y), referenceRect.Size);
                //remain in X and move in Y
                if (IsAttached(movedRect, targetRect)) //Attach has occurred
                {
                    move.Y = 0;
                }
                else
                {
                    movedRect = new RectangleF(new PointF(refLocation.X, refLocation.Y - move.Y), referenceRect.Size);
                    //remain in Y and move in X
                    if (IsAttached(movedRect, targetRect)) //Attach has occurred
                    {
                        move.X = 0;
                    }
                }

                // A touch only at a corner does not count as attached, so the move is pushed one
                // more unit to give a real shared edge.
                if (IsInTopCorner(referenceRect, targetRect, move))
                {
                    move.Y += 1;
                }
                else if (IsInBottomCorner(referenceRect, targetRect, move))
                {
                    move.Y -= 1;
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"GetAttachmentDistance. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            // The distance is the Manhattan length of the move, for example |300| + |0| = 300.
            return Math.Abs(move.X) + Math.Abs(move.Y);
        }

        /// <summary>
        /// Check if two rectangles are attached or not.
        /// </summary>
        /// <param name="rect1"></param>
        /// <param name="rect2"></param>
        /// <returns>Returns true if 2 monitors are attached, false otherwise</returns>
        private bool IsAttached(RectangleF rect1, RectangleF rect2)
        {
            // This starts as true, so an exception inside is treated as attached.
            var isAttached = true;
            try
            {
                // The first rectangle is grown by one unit on every side, so edges that touch
                // exactly give an overlap of width or height 1.
                var r = new RectangleF(new PointF(rect1.Left - 1, rect1.Top - 1), new SizeF(rect1.Width + 2, rect1.Height + 2));

                var intersection = RectangleF.Intersect(r, rect2);
                // A 1x1 overlap means the displays meet only at a corner, and that does not count
                // as attached.
                if (intersection == RectangleF.Empty || (intersection.Width == 0 || intersection.Height == 0)
                || (intersection.Width == 1 && intersection.Height == 1))
                {
                    isAttached = false;
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"IsAttached. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            return isAttached;
        }

        /// <summary>
        /// Continues to scale the monitor sizes by the total area of the current monitor devices..
        /// </summary>
        private void ScaleDisplays()
        {
            try
            {
                var maxRect = new RectangleF((float)_model.PrimaryDisplay.Layout.PositionX, (float)_model.PrimaryDisplay.Layout.PositionY, (float)_model.PrimaryDisplay.Layout.Width, (float)_model.PrimaryDisplay.Layout.Height);
                double horizontalZoom = 1;
                // The layout targets 80% of the canvas width and 45% of its height. The larger
                // ratio sets the zoom, so the layout fits both.
                const double verticalZoom = 0.45;
                const double screenPercent = 0.8;

                foreach (var monitor in _model._profiles)
                {
                    var rect = new RectangleF((float)monitor.Layout.PositionX, (float)monitor.Layout.PositionY, (float)monitor.Layout.Width, (float)monitor.Layout.Height);
                    maxRect = RectangleF.Union(maxRect, rect);
                }

                if (_model._maxHeight == 0 || _model._maxWidth == 0)
                {
                    // If the canvas size is unknown, 1920x1080 is assumed.
                    _model._maxWidth = 1920;
                    _model._maxHeight = 1080;
                }
                var horizontalScale = maxRect.Width / (_model._maxWidth * screenPercent);
                var verticalScale = maxRect.Height / (_model._maxHeight * verticalZoom);

                var prevZoom = horizontalZoom;

                if (horizontalScale > verticalScale)
                {
                    horizontalZoom = horizontalScale;
                }
                else
                {
                    horizontalZoom = verticalScale;
                }

                // Because prevZoom is 1, rescaling happens whenever the fit ratio is not exactly
                // 1.
                if (prevZoom != horizontalZoom)
                {
                    foreach (var profile in _model._profiles)
                    {
                        var profModel = (IDisplayGeneralSettings)profile.Display.Model;
                        var divider1 = 1.0;
                        var divider2 = 1.0;

                        if (profModel.Resolution != null)
                        {
                            if (_model._isResolutionChange)
                            {
                                // After a resolution change, sizes are scaled relative to
                                // 1920x1080 and zoom is reset. A 3840-wide display doubles its
                                // width.
                                divider1 = profModel.Resolution.Width / 1920.0;
                                divider2 = profModel.Resolution.Height / 1080.0;
                                horizontalZoom = 1;
                            }
                            else
                            {
                                divider1 = 1;
                                divider2 = 1;
                            }
                        }

                        // A zero zoom comes from an empty union. Leaving it at zero would divide
                        // by zero below.
                        if (horizontalZoom == 0)
                        {
                            horizontalZoom = 1;
                        }

                        profile.Layout.Width = profile.Layout.Width * divider1 / horizontalZoom;
                        profile.Layout.Height = profile.Layout.Height * divider2 / horizontalZoom;
                        profile.Layout.PositionX = profile.Layout.PositionX * prevZoom / horizontalZoom;
                        profile.Layout.PositionY = profile.Layout.PositionY * prevZoom / horizontalZoom;
                    }
                    // The flag is cleared so the resolution correction is applied only once per
                    // change.
                    _model._isResolutionChange = false;
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>($"ScaleDisplays. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }
    }
}
