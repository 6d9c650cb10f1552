-- Creates the footprint database. Every Footprint_lookup below is replaced by the name the user gives.
CREATE DATABASE [Footprint_lookup]
GO
USE [Footprint_lookup]
GO
CREATE TABLE [dbo].[FOOTPRINTS] (
[RECNUM] [int] IDENTITY(1,1) NOT NULL,
[PART_NUMBER] [nvarchar](255) NULL,
[MAKER] [nvarchar](255) NULL,
[SYMBOL] [nvarchar](255) NULL,
CONSTRAINT [PK_FOOTPRINTS] PRIMARY KEY CLUSTERED ([RECNUM] ASC)
)
