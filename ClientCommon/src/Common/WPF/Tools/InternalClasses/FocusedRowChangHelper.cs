/*
 * Moves focus through nested DevExpress grids in which each detail GridControl keeps its master
 * grid in Tag. FocusOnDownRow and FocusOnUpRow step to the next or previous visible row across
 * that tree. They descend into expanded detail grids, climb back to masters and wrap at the ends,
 * and they return the grid that now holds the focused row. SetMasterGridFocusedRowHandles aligns
 * each master's focused row with the detail chain. GetDetailGrid and GetMasterRowHandle map
 * between a master row and its detail grid, and IsNullOrEmpty treats null grids and grids with no
 * rows alike.
 */
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF.Tools.InternalClasses
{
    public class FocusedRowChangHelper
    {
        /// <summary>
        /// Callers must store the master grid in each detail grid's Tag; a grid without one is left
        /// untouched.
        /// </summary>
        public static void SetMasterGridFocusedRowHandles(GridControl detailGridControl)
        {
            if (detailGridControl == null) return;
            var mastergrid = detailGridControl.Tag as GridControl;
            // Walks up the chain of masters, focusing the row whose detail is the current grid. If
            // the found handle is out of range the walk stops there.
            while (mastergrid != null && !IsNullOrEmpty(mastergrid))
            {
                int getMasterRowHandle = FocusedRowChangHelper.GetMasterRowHandle(mastergrid, detailGridControl);
                if (getMasterRowHandle >= 0 && getMasterRowHandle < mastergrid.VisibleRowCount)
                {
                    mastergrid.View.FocusedRowHandle = getMasterRowHandle;
                    detailGridControl = mastergrid;
                    mastergrid = detailGridControl.Tag as GridControl;
                }
                else
                    break;
            }
        }

        public static GridControl GetDetailGrid(GridControl masretControl, int rowHandle)
        {
            var rowData = masretControl.View.GetRowElementByRowHandle(rowHandle);
            // When the view returns no element for the handle, or the element's data context is
            // not RowData, there is no detail grid to find.
            if (rowData == null || !(rowData.DataContext is DevExpress.Xpf.Grid.RowData)) return null;
            // The detail grid is taken to be the descendant GridControl whose DataContext is that
            // row's data object.
            var el = LayoutHelper.FindElement(masretControl, n => n is GridControl && n.DataContext == (rowData.DataContext as RowData).Row);
            return el as GridControl;
        }

        public static GridControl FocusOnDownRow(GridControl gridControl)
        {
            // State 0 works in the starting grid. State 1 climbs through the masters after focus
            // leaves a detail grid past its last row. State 2 ends the loop.
            int state = 0;
            GridControl gridControlResult = gridControl;
            while (state < 2)
            {
                GridControl masterGridControl = gridControl.Tag as GridControl;
                int rowCountLast = gridControl.VisibleRowCount - 1;
                int focusedRowHandle = gridControl.View.FocusedRowHandle;
                gridControlResult = gridControl;
                // An empty grid hands focus straight to its master. Because state becomes 2, the
                // steps below are skipped.
                if (IsNullOrEmpty(gridControl))
                {
                    gridControlResult = masterGridControl;
                    state = 2;
                }

                if (state == 0)
                {
                    // An expanded row moves focus to the first row of its detail grid. If that
                    // detail grid is empty, focus moves within this grid instead.
                    if (gridControl.IsMasterRowExpanded(focusedRowHandle))
                    {
                        GridControl detailGrid = FocusedRowChangHelper.GetDetailGrid(gridControl, focusedRowHandle);
                        if (!IsNullOrEmpty(detailGrid))
                        {
                            gridControlResult = detailGrid;
                            gridControlResult.View.FocusedRowHandle = 0;
                        }
                        else
                            NextRow(focusedRowHandle, rowCountLast, gridControlResult);
                        state = 2;
                    }
                    else if (focusedRowHandle != rowCountLast)
                    {
                        gridControlResult.View.FocusedRowHandle = gridControlResult.View.FocusedRowHandle + 1;
                        state = 2;
                    }
                    else if (IsNullOrEmpty(masterGridControl))
                    {
                        gridControlResult.View.FocusedRowHandle = 0;
                        state = 2;
                    }
                    else
                    {
                        // At the last row of a detail grid, focus climbs to the master. On the
                        // next pass the master, the handles and the result are recomputed for that
                        // grid.
                        gridControl = masterGridControl;
                        state = 1;
                    }
                }
                else if (state == 1)
                {
                    // Example: focus leaves a detail grid from its last row while the master has
                    // row 2 of 5 focused, so the master moves to row 3. If the master were at its
                    // last row, a top-level master wraps to row 0 and a nested one climbs again.
                    if (IsNullOrEmpty(masterGridControl))
                    {
                        FocusedRowChangHelper.NextRow(focusedRowHandle, rowCountLast, gridControlResult);
                        state = 2;
                    }
                    else if (rowCountLast == focusedRowHandle)
                        gridControl = masterGridControl;
                    else
                    {
                        gridControlResult.View.FocusedRowHandle = gridControlResult.View.FocusedRowHandle + 1;
                        state = 2;
                    }
                }
            }
            return gridControlResult;
        }

        public static GridControl FocusOnUpRow(GridControl gridControl)
        {
            int focusedRowHandle = gridControl.View.FocusedRowHandle;
            int rowCountLast = gridControl.VisibleRowCount - 1;
            GridControl masterGridControl = gridControl.Tag as GridControl;
            GridControl gridControlResult = gridControl;
            if (IsNullOrEmpty(gridControl))
                gridControlResult = masterGridControl;
            else if (focusedRowHandle > 0)
            {
                // Focus moves to the previous row, then LastRowDetailGrid descends into that row's
                // expanded details, so focus ends on the row shown just above.
                --focusedRowHandle;
                gridControlResult.View.FocusedRowHandle = focusedRowHandle;
                gridControlResult = LastRowDetailGrid(gridControlResult, focusedRowHandle);
            }
            else if (!IsNullOrEmpty(masterGridControl))
            {
                // From row 0 of a detail grid, focus returns to the master row that owns this
                // grid.
                masterGridControl.View.FocusedRowHandle = GetMasterRowHandle(masterGridControl, gridControl);
                gridControlResult = masterGridControl;
            }
            else
            {
                // Row 0 of the top grid wraps to the last row, again descending into any expanded
                // details.
                gridControlResult.View.FocusedRowHandle = rowCountLast;
                gridControlResult = LastRowDetailGrid(gridControlResult, rowCountLast);
            }
            return gridControlResult;
        }

        private static void NextRow(int focusedRowHandle, int lastRowHandle, GridControl newGridControl)
        {
            // Wraps to row 0 at the last row. Otherwise it increments the grid's current focused
            // handle, not the focusedRowHandle argument.
            if (focusedRowHandle == lastRowHandle)
            {
                newGridControl.View.FocusedRowHandle = 0;
            }
            else
                newGridControl.View.FocusedRowHandle = newGridControl.View.FocusedRowHandle + 1;
        }

        private static int GetMasterRowHandle(GridControl masterGrid, GridControl gridControl)
        {
            int focusedRowHandle = masterGrid.View.FocusedRowHandle;
            // The focused row is tried first. Otherwise rows are scanned from last to first, and 0
            // is returned when no row owns the grid.
            if ((FocusedRowChangHelper.GetDetailGrid(masterGrid, focusedRowHandle) == gridControl))
            {
                return focusedRowHandle;
            }
            for (int index = masterGrid.VisibleRowCount - 1; index >= 0; --index)
            {
                if (FocusedRowChangHelper.GetDetailGrid(masterGrid, index) == gridControl)
                    return index;
            }
            return 0;
        }

        private static GridControl LastRowDetailGrid(GridControl gridControl, int focusedRowHandle)
        {
            GridControl gridControlResult = gridControl;
            // The loop's update step focuses the last row of each detail grid it enters. Example:
            // row 3 is expanded and its detail has 4 rows, with row 3 collapsed, so that detail
            // grid is returned with row 3 focused.
            for (; !IsNullOrEmpty(gridControl); gridControl.View.FocusedRowHandle = focusedRowHandle)
            {
                GridControl detailGrid = FocusedRowChangHelper.GetDetailGrid(gridControl, focusedRowHandle);
                if (!gridControl.IsMasterRowExpanded(focusedRowHandle) || IsNullOrEmpty(detailGrid)) return gridControl;
                gridControl = detailGrid;
                focusedRowHandle = detailGrid.VisibleRowCount - 1;
            }
            // Reached only when the starting grid is null or empty.
            return gridControlResult;
        }

        private static bool IsNullOrEmpty(GridControl gridControl)
        {
            if (gridControl == null)
                return true;
            // A grid with no visible rows counts as empty even though the control exists.
            if (gridControl.VisibleRowCount <= 0)
                return true;
            return false;
        }
    }
}
