/*
 * Keeps a set of curves as an observable list that raises its own SplineAdded and SplineRemoved
 * events. It converts the set to and from NaN-padded 3D double arrays and to and from an .xls
 * workbook via NPOI. Add, Remove, RemoveAt and Clear fire the events whenever they are called on
 * this type, and both Load methods and the import fill the collection through Add. Extents fold
 * over each curve's own min/max helpers.
 */
namespace Welvarix.Controls {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.IO;
    using NPOI.SS.UserModel;
    using NPOI.HSSF.UserModel;
	public class SplineCollection : ObservableCollection<Spline> {
		private event SplineEventHandle splineAdded = null;
		public event SplineEventHandle SplineAdded { add { splineAdded += value; } remove { splineAdded -= value; } }
		private event SplineEventHandle splineRemoved = null;
		public event SplineEventHandle SplineRemoved { add { splineRemoved += value; } remove { splineRemoved -= value; } }
		public SplineCollection() {
            
		}
		public double GetMaxXValue() {
			// Starting at double.MinValue lets the first curve's maximum win. An empty collection,
			// or one holding only empty curves, returns double.MinValue.
			double retValue = double.MinValue;
			for (int i = 0; i < this.Count; i++) {
				if (this[i].GetMaxXValue() > retValue)
					retValue = this[i].GetMaxXValue();
			}
			return retValue;
		}
		public double GetMinXValue() {
			double retValue = double.MaxValue;
			for (int i = 0; i < this.Count; i++) {
				if (this[i].GetMinXValue() < retValue)
					retValue = this[i].GetMinXValue();
			}
			return retValue;
		}
		public double GetMaxYValue() {
			double retValue = double.MinValue;
			for (int i = 0; i < this.Count; i++) {
				if (this[i].GetMaxYValue() > retValue)
					retValue = this[i].GetMaxYValue();
			}
			return retValue;
		}
		public double GetMinYValue() {
			double retValue = double.MaxValue;
			for (int i = 0; i < this.Count; i++) {
				if (this[i].GetMinYValue() < retValue)
					retValue = this[i].GetMinYValue();
			}
			return retValue;
		}
		/// <summary>
		/// Matches on Name, not OriginName. Returns the first exact match, or null if none matches.
		/// </summary>
		public Spline GetSpline(string Name) {
			foreach (Spline spline in this) {
				if (spline.Name == Name)
					return spline;
			}
			return null;
		}
		/// <summary>
		/// Pads the curves into a rectangle of [curve count, longest point count, 2], filling slots
		/// past a shorter curve's end with NaN. Curves of 3 and 5 points give [2,5,2], with
		/// ret[0,3,*] and ret[0,4,*] set to NaN. An empty collection returns null.
		/// </summary>
		public double[,,] To2DObjectArrayFixTail() {
			if (this.Count == 0) return null;
			List<double[,]> items = new List<double[,]>();
			// Each upper bound is the point count - 1, so an empty curve contributes -1. If every
			// curve is empty, the second dimension becomes 0.
			int maxPointColumn = int.MinValue;
			foreach (Spline spline in this) {
				double[,] arrSpline = spline.To2DObjectArrayFixTail();
				int splineUpper = arrSpline.GetUpperBound(0);
				maxPointColumn = Math.Max(maxPointColumn, splineUpper);
				items.Add(arrSpline);
			}
			double[,,] ret = new double[this.Count, maxPointColumn + 1, 2];
			for (int i = 0; i < this.Count; i++) {
				for (int j = 0; j <= maxPointColumn; j++) {
					double[,] arrSpline = items[i];
					int splineUpper = arrSpline.GetUpperBound(0);
					if (j > splineUpper) {
						ret[i, j, 0] = double.NaN;
						ret[i, j, 1] = double.NaN;
					}
					else {
						ret[i, j, 0] = arrSpline[j, 0];
						ret[i, j, 1] = arrSpline[j, 1];
					}
				}
			}
			return ret;
		}
		public double[,,] To3DObjectArrayFixTail() {
			if (this.Count == 0) return null;
			List<double[,]> items = new List<double[,]>();
			int maxPointColumn = int.MinValue;
			foreach (Spline spline in this) {
				double[,] arrSpline = spline.To3DObjectArrayFixTail();
				int splineUpper = arrSpline.GetUpperBound(0);
				maxPointColumn = Math.Max(maxPointColumn, splineUpper);
				items.Add(arrSpline);
			}
			double[,,] ret = new double[this.Count, maxPointColumn + 1, 3];
			for (int i = 0; i < this.Count; i++) {
				for (int j = 0; j <= maxPointColumn; j++) {
					double[,] arrSpline = items[i];
					int splineUpper = arrSpline.GetUpperBound(0);
					if (j > splineUpper) {
						ret[i, j, 0] = double.NaN;
						ret[i, j, 1] = double.NaN;
						ret[i, j, 2] = double.NaN;
					}
					else {
						ret[i, j, 0] = arrSpline[j, 0];
						ret[i, j, 1] = arrSpline[j, 1];
						ret[i, j, 2] = arrSpline[j, 2];
					}
				}
			}
			return ret;
		}
		public double[,,] ToObjectArray() {
			return To3DObjectArrayFixTail();
		}
		public double[,,] ToObjectArray(bool is3D) {
			if (is3D)
				return To3DObjectArrayFixTail();
			else
				return To2DObjectArrayFixTail();
		}
		/// <summary>
		/// Writes one sheet per curve, named Line1, Line2 and so on. Row 0 holds property headers,
		/// row 1 their values, and row 2 stays empty. Row 3 holds point headers, and points start
		/// at row 4. Booleans and colours are stored as ToString text and numbers as numeric cells.
		/// </summary>
		public bool ExportToExcelFile(string path) {
            HSSFWorkbook book = new HSSFWorkbook();
			for (int l = 0; l < this.Count; l++) {
				Spline spline = this[l];
				ISheet sheet = book.CreateSheet("Line" + (l + 1).ToString());
				IRow row0 = sheet.CreateRow(0);
				row0.CreateCell(0).SetCellValue("名称");
				row0.CreateCell(1).SetCellValue("有效性");
				row0.CreateCell(2).SetCellValue("可移动");
				row0.CreateCell(3).SetCellValue("可删除");
				row0.CreateCell(4).SetCellValue("可继续绘制");
				row0.CreateCell(5).SetCellValue("已封闭");
				row0.CreateCell(6).SetCellValue("正常色");
				row0.CreateCell(7).SetCellValue("高亮色");
				row0.CreateCell(8).SetCellValue("曲率");
				IRow row1 = sheet.CreateRow(1);
				row1.CreateCell(0).SetCellValue(spline.Name);
				row1.CreateCell(1).SetCellValue(spline.IsEnabled.ToString());
				row1.CreateCell(2).SetCellValue(spline.IsMoveable.ToString());
				row1.CreateCell(3).SetCellValue(spline.IsDeletable.ToString());
				row1.CreateCell(4).SetCellValue(spline.ContinueDrawPoint.ToString());
				row1.CreateCell(5).SetCellValue(spline.IsClosed.ToString());
				row1.CreateCell(6).SetCellValue(spline.NormalColor.ToString());
				row1.CreateCell(7).SetCellValue(spline.HilightColor.ToString());
				row1.CreateCell(8).SetCellValue(spline.Coefficient);
				IRow row3 = sheet.CreateRow(3);
				row3.CreateCell(0).SetCellValue("X坐标");
				row3.CreateCell(1).SetCellValue("Y坐标");
				row3.CreateCell(2).SetCellValue("Z坐标");
				row3.CreateCell(3).SetCellValue("可编辑");
				row3.CreateCell(4).SetCellValue("可删除");
				row3.CreateCell(5).SetCellValue("已锁定");
				row3.CreateCell(6).SetCellValue("拖拽方向");
				for (int i = 0; i < spline.Count; i++) {
					SplinePoint sp = spline[i];
					IRow row = sheet.CreateRow(i + 4);
					row.CreateCell(0).SetCellValue(sp.X);
					row.CreateCell(1).SetCellValue(sp.Y);
					row.CreateCell(2).SetCellValue(sp.Z);
					row.CreateCell(3).SetCellValue(sp.IsEditable.ToString());
					row.CreateCell(4).SetCellValue(sp.IsDeletable.ToString());
					row.CreateCell(5).SetCellValue(sp.IsLocked.ToString());
					row.CreateCell(6).SetCellValue(sp.DragPolicy.ToString());
				}
			}
			// FileMode.Create replaces any existing file. The return value only reports whether
			// the file exists afterwards.
			FileStream fs = new FileStream(path, FileMode.Create);
			book.Write(fs);
			fs.Close();
			if (!File.Exists(path)) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Returns null when the file is absent. Each sheet becomes one curve, and a sheet that
		/// throws anywhere while being read is skipped whole. Colours are not read back, so
		/// imported curves keep the default black and red.
		/// </summary>
		public static SplineCollection ImportFormExcelFile(string path) {
			if (!File.Exists(path))
				return null;
			SplineCollection retValue = new SplineCollection();
			FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            HSSFWorkbook book = new HSSFWorkbook(fs);
			for (int c = 0; c < book.NumberOfSheets; c++) {
				ISheet sheet = book.GetSheetAt(c);
				var rows = sheet.GetRowEnumerator();
				// Counts physical rows. An exported sheet with n points has rows 0, 1, 3 and
				// 4..n+3, so rowMaxIndex is n + 3 and the loop reads exactly rows 4 to n + 3. For
				// example, 2 points give 5 rows, and rows 4 and 5 are read.
				int rowMaxIndex = 0;
				while (rows.MoveNext()) {
					rowMaxIndex++;
				}
				Spline spline = new Spline();
				try {
					IRow row = sheet.GetRow(1);
					// The name must be a string cell. Booleans parse from text such as "True", and
					// DragPolicy parses from its enum member name.
					spline.Name = row.GetCell(0).StringCellValue;
					spline.IsEnabled = Convert.ToBoolean(row.GetCell(1).ToText());
					spline.IsMoveable = Convert.ToBoolean(row.GetCell(2).ToText());
					spline.IsDeletable = Convert.ToBoolean(row.GetCell(3).ToText());
					spline.ContinueDrawPoint = Convert.ToBoolean(row.GetCell(4).ToText());
					spline.IsClosed = Convert.ToBoolean(row.GetCell(5).ToText());
					spline.Coefficient = Convert.ToDouble(row.GetCell(8).ToText());
					for (int i = 4; i <= rowMaxIndex; i++) {
						IRow item = sheet.GetRow(i);
						SplinePoint sp = new SplinePoint();
						sp.X = Convert.ToDouble(item.GetCell(0).ToText());
						sp.Y = Convert.ToDouble(item.GetCell(1).ToText());
						sp.Z = Convert.ToDouble(item.GetCell(2).ToText());
						sp.IsEditable = Convert.ToBoolean(item.GetCell(3).ToText());
						sp.IsDeletable = Convert.ToBoolean(item.GetCell(4).ToText());
						sp.IsLocked = Convert.ToBoolean(item.GetCell(5).ToText());
						sp.DragPolicy = (DragPolicy)Enum.Parse(typeof(DragPolicy), item.GetCell(6).ToText());
						spline.Add(sp);
					}
					retValue.Add(spline);
				}
				catch (Exception) { };
			}
			fs.Close();
			return retValue;
		}
		/// <summary>
		/// A third dimension of 3 or more builds X,Y,Z curves, and exactly 2 builds X,Y curves.
		/// Anything smaller leaves the list empty, so the collection is simply cleared. Each row's
		/// points are read up to the first NaN X, which matches the padding from the FixTail
		/// exports. A null array leaves the collection unchanged.
		/// </summary>
		public void Load(double[,,] data) {
			if (data == null)
				return;
			int splineRowIndexUpper = data.GetUpperBound(0);
			int splineColIndexUpper = data.GetUpperBound(1);
			int splinePageIndexUpper = data.GetUpperBound(2);
			List<Spline> splines = new List<Spline>();
			if (splinePageIndexUpper >= 2) {
				for (int i = 0; i <= splineRowIndexUpper; i++) {
					int count = 0;//surface列中点的数量
					for (int j = 0; j <= splineColIndexUpper; j++) {
						double xValue;
						try {
							xValue = Convert.ToDouble(data[i, j, 0]);
						}
						catch {
							return;
						}
						if (double.IsNaN(xValue))
							break;
						else {
							count++;
						}
					}
					object[,] surfaceData = new object[count, 3];
					for (int j = 0; j < count; j++) {
						surfaceData[j, 0] = Convert.ToDouble(data[i, j, 0]);
						surfaceData[j, 1] = Convert.ToDouble(data[i, j, 1]);
						surfaceData[j, 2] = Convert.ToDouble(data[i, j, 2]);
					}
					Spline spline = new Spline();
					spline.Load(surfaceData);
					splines.Add(spline);
				}
			}
			else if (splinePageIndexUpper >= 1) {
				for (int i = 0; i <= splineRowIndexUpper; i++) {
					int count = 0;//surface列中点的数量
					for (int j = 0; j <= splineColIndexUpper; j++) {
						double xValue;
						try {
							xValue = Convert.ToDouble(data[i, j, 0]);
						}
						catch {
							return;
						}
						if (double.IsNaN(xValue))
							break;
						else {
							count++;
						}
					}
					object[,] surfaceData = new object[count, 2];
					for (int j = 0; j < count; j++) {
						surfaceData[j, 0] = Convert.ToDouble(data[i, j, 0]);
						surfaceData[j, 1] = Convert.ToDouble(data[i, j, 1]);
					}
					Spline line = new Spline();
					line.Load(surfaceData);
					splines.Add(line);
				}
			}
			// Replaces the content in one step: every old curve raises SplineRemoved, then every
			// new curve raises SplineAdded.
			Load(splines);
		}
		public void Load(IList<Spline> lines) {
			Clear();
			foreach (Spline line in lines) {
				Add(line);
			}
		}
		/// <summary>
		/// Hides Collection&lt;Spline&gt;.Add rather than overriding it, so the event fires only
		/// when the call goes through a SplineCollection-typed reference. The event is raised after
		/// the curve is already in the list.
		/// </summary>
		public void Add(Spline line) {
			base.Add(line);
			if (splineAdded != null) {
				splineAdded(this, line);
			}
		}
		/// <summary>
		/// base.Remove removes the first equal item. SplineRemoved is raised whether or not the
		/// line was found.
		/// </summary>
		public void Remove(Spline line) {
			base.Remove(line);
			if (splineRemoved != null) {
				splineRemoved(this, line);
			}
		}
		public void RemoveAt(int index) {
			Remove(this[index]);
		}
		/// <summary>
		/// Removes curves from the front one at a time so each one raises SplineRemoved, which the
		/// base Clear does not do.
		/// </summary>
		public new void Clear() {
			while (this.Count != 0) {
				RemoveAt(0);
			}
		}
	}
}
