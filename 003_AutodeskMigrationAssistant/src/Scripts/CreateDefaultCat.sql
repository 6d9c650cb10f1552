-- Creates the catalog database. Every Default_Cat below is replaced by the name the user gives.
CREATE DATABASE [Default_Cat]
GO
USE [Default_Cat]
GO
CREATE TABLE [dbo].[PARTS] (
[RECNUM] [int] IDENTITY(1,1) NOT NULL,
[PART_NUMBER] [nvarchar](255) NULL,
[MAKER] [nvarchar](255) NULL,
[DESCRIPTION] [nvarchar](max) NULL,
CONSTRAINT [PK_PARTS] PRIMARY KEY CLUSTERED ([RECNUM] ASC)
)
