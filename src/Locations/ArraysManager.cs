/*
 * Hands out square matrices of Location.SIZE by Location.SIZE from three static stacks, one per
 * matrix type, so every instance of the class shares the same pools. A caller takes a matrix from
 * a Get method and returns it through the matching Dispose overload, which pushes it back for a
 * later Get to reuse; when a stack is empty a new matrix is allocated. The plain Get methods call
 * Reset on a reused matrix, while the mask and weight variants instead overwrite every cell with a
 * fixed starting value.
 */
using System;
using System.Collections.Generic;
using Locations.Battle;
using UnityEngine;

namespace Locations
{
  namespace PathSearchers
  {
      public class ArraysManager
      {
          /// <summary>
          /// The capacity of 256 only presizes the stack; nothing limits how many matrices it can
          /// hold.
          /// </summary>
          private static readonly Stack<TBoolMatrix> BoolMatrixPool = new Stack<TBoolMatrix> (256);
          private static readonly Stack<TByteMatrix> ByteMatrixPool = new Stack<TByteMatrix> (256);
          private static readonly Stack<TWordMatrix> WordMatrixPool = new Stack<TWordMatrix> (256);
          public TBoolMatrix GetDefaultBoolMatrix()
          {
              if (BoolMatrixPool.Count == 0) {
                  return new TBoolMatrix(Location.SIZE, Location.SIZE);
              }
              else {
                  TBoolMatrix matrix = BoolMatrixPool.Pop();
                  // A popped matrix still holds its last user's data, so it is reset before it is
                  // handed out.
                  matrix.Reset();
                  return matrix;
              }
          }

          public TByteMatrix GetDefaultByteMatrix()
          {
              if (ByteMatrixPool.Count == 0) {
                  return new TByteMatrix(Location.SIZE, Location.SIZE);
              }
              else {
                  TByteMatrix matrix = ByteMatrixPool.Pop();
                  matrix.Reset();
                  return matrix;
              }
          }

          public TByteMatrix GetDefaultMoveMask()
          {
              return GetMoveMask();
          }

          public TByteMatrix GetDefaultSquaresMask()
          {
              return GetSquaresMask();
          }

          public TWordMatrix GetDefaultWeightMatrix()
          {
              return GetWeightMatrix();
          }

          private TByteMatrix GetMoveMask()
          {
              // No Reset is needed here because the loops below overwrite every cell.
              TByteMatrix result = ByteMatrixPool.Count == 0 ? new TByteMatrix(Location.SIZE, Location.SIZE) : ByteMatrixPool.Pop();
              for (int x = 0; x < Location.SIZE; x++) {
                  for (int y = 0; y < Location.SIZE; y++) {
                      result[x, y] = 255;
                  }
              }
              // Clears edge bits on rows 0 and 47 and on columns 0 and 47; where an edge row meets
              // an edge column both clears apply, so cell [0,0] ends as 255 without bits 2, 4, 16,
              // 64 and 128, which is 41.
              for (int index = 0; index < Location.SIZE; index++) {
                  result[0, index] &= 255 & ~(2 | 64 | 128);
                  result[47, index] &= 255 & ~(1 | 16 | 32);
                  result[index, 0] &= 255 & ~(4 | 16 | 64);
                  result[index, 47] &= 255 & ~(8 | 32 | 128);
              }
              return result;
          }

          private TByteMatrix GetSquaresMask()
          {
              TByteMatrix result = ByteMatrixPool.Count == 0 ? new TByteMatrix(Location.SIZE, Location.SIZE) : ByteMatrixPool.Pop();
              for (int x = 0; x < Location.SIZE; x++) {
                  for (int y = 0; y < Location.SIZE; y++) {
                      result[x, y] = 15;
                  }
              }
              return result;
          }

          private TWordMatrix GetWeightMatrix()
          {
              TWordMatrix result = WordMatrixPool.Count == 0 ? new TWordMatrix(Location.SIZE, Location.SIZE) : WordMatrixPool.Pop();
              for (int x = 0; x < Location.SIZE; x++) {
                  for (int y = 0; y < Location.SIZE; y++) {
                      // Every cell starts at the largest 16-bit value.
                      result[x, y] = UInt16.MaxValue;
                  }
              }
              return result;
          }

          public void Dispose(TBoolMatrix value)
          {
              if (value == null)
                  return;

              // Nothing checks whether the matrix is already in the pool, so each matrix must be
              // returned only once, or two callers would later share it.
              BoolMatrixPool.Push(value);
          }

          public void Dispose(TByteMatrix value)
          {
              if (value == null)
                  return;

              ByteMatrixPool.Push(value);
          }

          public void Dispose(TWordMatrix value)
          {
              if (value == null)
                  return;

              WordMatrixPool.Push(value);
          }

          public void Dispose(object value)
          {

          }
      }
  }
}
